// Stand-in for UnityEngine's web and device parts: WWW (real HTTP on a background task), WWWForm, Caching (in memory),
// AssetBundle (kept as downloaded bytes), SystemInfo (plain values), Gizmos (draws nothing).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient http = new HttpClient();
		readonly Task job;
		byte[] data;
		string err;
		AssetBundle bundle;
		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, null) { }
		WWW(string url, byte[] post, Tuple<string, int> cacheKey) { job = Task.Run(() => Fetch(url, post, cacheKey)); }
		async Task Fetch(string url, byte[] post, Tuple<string, int> cacheKey)
		{
			if (cacheKey != null && Caching.cache.TryGetValue(cacheKey, out data)) return;
			try
			{
				var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (post != null) { req.Content = new ByteArrayContent(post); req.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded"); }
				using (var res = await http.SendAsync(req))
				{
					data = await res.Content.ReadAsByteArrayAsync();
					if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
					else if (cacheKey != null) Caching.cache[cacheKey] = data;
				}
			}
			catch (Exception e) { err = e.Message; }
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, null, Tuple.Create(url, version)); }
		public bool isDone { get { return job.IsCompleted; } }
		public string error { get { return isDone ? err : null; } }
		public string text { get { return isDone && data != null ? Encoding.UTF8.GetString(data) : ""; } }
		/// <summary>
		/// This only wraps the downloaded bytes, which are never parsed, so any successful response
		/// gives a bundle here; Unity decodes the bundle and gives null when the data is not one.
		/// </summary>
		public AssetBundle assetBundle { get { return isDone && err == null ? bundle ?? (bundle = new AssetBundle { data = data }) : null; } }
	}

	public sealed class WWWForm
	{
		readonly StringBuilder fields = new StringBuilder();
		public void AddField(string fieldName, string value)
		{
			if (fields.Length > 0) fields.Append('&');
			fields.Append(System.Net.WebUtility.UrlEncode(fieldName)).Append('=').Append(System.Net.WebUtility.UrlEncode(value));
		}
		public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }
	}

	public sealed class AssetBundle : Object
	{
		internal byte[] data;
		/// <summary>
		/// The argument is ignored and no loaded asset is destroyed, unlike Unity, where true also
		/// unloads the objects already loaded from the bundle.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	// The download cache, kept in memory: bundles by url and version.
	public static class Caching
	{
		internal static readonly ConcurrentDictionary<Tuple<string, int>, byte[]> cache = new ConcurrentDictionary<Tuple<string, int>, byte[]>();
		public static bool enabled = true;
		public static long maximumAvailableDiskSpace = 4L << 30;
		public static long spaceOccupied { get { return cache.Values.Sum(b => (long)b.Length); } }
		public static long spaceFree { get { return maximumAvailableDiskSpace - spaceOccupied; } }
		public static bool IsVersionCached(string url, int version) { return cache.ContainsKey(Tuple.Create(url, version)); }
		public static bool CleanCache() { cache.Clear(); return true; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = "stand-in-device-0001", deviceModel = "Stand-in Device", graphicsDeviceName = "Stand-in GPU", graphicsDeviceVendor = "Stand-in";
		public static int systemMemorySize = 1024, graphicsMemorySize = 256, graphicsPixelFillrate = 2000;
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public static partial class Host
	{
		static readonly bool webHooked = HookWeb();
		static bool HookWeb() { ResetParts += () => Caching.cache.Clear(); return true; }
	}
}
