// Stand-in host controls for resources and the download cache (not Unity's): how often the engine unloaded unused
// assets, and a bundle put in the cache as an earlier download would have left it.
using System;

namespace UnityEngine
{
	public static partial class Host
	{
		public static int UnusedAssetsUnloads;
		public static void Cached(string url, int version, byte[] data) { Caching.cache[Tuple.Create(url, version)] = data; }
		static readonly bool resourcesHooked = HookResources();
		static bool HookResources() { ResetParts += () => UnusedAssetsUnloads = 0; return true; }
	}
}
