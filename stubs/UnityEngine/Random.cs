// Stand-in for UnityEngine's Random: the engine's random numbers, reseedable through seed.
namespace UnityEngine
{
	public static class Random
	{
		static int s = System.Environment.TickCount;
		static System.Random r = new System.Random(s);
		public static int seed { get => s; set => r = new System.Random(s = value); }
		public static float value => r.Next(0x1000001) / (float)0x1000000;
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => min < max ? r.Next(min, max) : min > max ? r.Next(max + 1, min + 1) : min;
	}
}
