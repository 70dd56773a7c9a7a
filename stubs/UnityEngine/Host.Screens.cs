// Stand-in host control: a fresh launch starts on the default screen size.
namespace UnityEngine
{
	public static partial class Host
	{
		static readonly bool screenHooked = HookScreen();
		static bool HookScreen() { ResetParts += () => Screen(960, 640); return true; }
	}
}
