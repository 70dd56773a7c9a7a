/*
 * These tests check the game's resource cache, asset-bundle downloads, saving on quit, game-text
 * generation, the FPS counter, ambient sound and cloud particles by stepping each one through Host
 * frames and reading back what it changed. The resource tests share state through RESOURCES'
 * static DICT, URL and ASSETBUNDLE_TEMP, so a test that needs the component creates it with Res
 * before loading. LocalServer answers HTTP requests on the loopback address and records every path
 * in the order it arrived, which lets the bundle tests check which requests were made. Until pumps
 * frames while a download runs on another thread, and fails the test if the download never
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// A web server on this machine: answers each path asked with (status, body) and keeps the paths asked.
sealed class LocalServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public readonly string Url;
	/// <summary>
	/// Written by the listener's background task under lock(Asked). Tests read it only after Until
	/// has seen the download finish.
	/// </summary>
	public readonly List<string> Asked = new List<string>();
	/// <summary>
	/// Public and reassignable: the loop reads it afresh for each request, so swapping it partway
	/// through a test changes every later reply.
	/// </summary>
	public Func<string, (int, string)> Answer;
	public LocalServer(Func<string, (int, string)> answer)
	{
		Answer = answer;
		// Binding port 0 lets the OS choose a free port, which is read back and then released so
		// HttpListener can take it.
		var t = new TcpListener(IPAddress.Loopback, 0); t.Start(); int port = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop();
		// HttpListener prefixes must end with '/', and server.Url + "swamp.assetbundle" depends on
		// that slash too.
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Url); listener.Start();
		Task.Run(async () =>
		{
			while (true)
			{
				HttpListenerContext c;
				// GetContextAsync throws once Dispose closes the listener, and that ends the loop.
				try { c = await listener.GetContextAsync(); } catch { return; }
				// PathAndQuery keeps the query string, so the version request is recorded as
				// "/BundleVersions.php?assetbundle=swamp".
				string path = c.Request.Url.PathAndQuery;
				lock (Asked) Asked.Add(path);
				var (code, body) = Answer(path);
				// The status must be set before the body is written, because the headers are sent
				// with the first write.
				c.Response.StatusCode = code;
				var bytes = Encoding.UTF8.GetBytes(body);
				c.Response.OutputStream.Write(bytes, 0, bytes.Length);
				c.Response.Close();
			}
		});
	}
	public void Dispose() { listener.Close(); }
}

public class ToolsTests : Fresh
{
	// Runs frames until the condition holds (downloads run on their own thread).
	static void Until(Func<bool> done)
	{
		// At most 1000 rounds of one frame plus a 5 ms sleep. The final assert fails the test if
		// the condition still does not hold.
		for (int i = 0; i < 1000 && !done(); i++) { Host.Frame(); Thread.Sleep(5); }
		Assert.True(done());
	}

	static RESOURCES Res() { return new GameObject("RESOURCES").AddComponent<RESOURCES>(); }

	/// <summary>
	/// Two LOADs give two linkers. The first UNLOAD leaves one, so the sweep keeps the entry. The
	/// second drops it to zero, and the next sweep removes it.
	/// </summary>
	[Fact]
	public void ResourcesLoadIsSharedAndGarbageCollectDropsWhatNobodyUses()
	{
		Res();
		var boat = Host.Prefab(new GameObject("Airboat"));
		Host.Resource("boats/Airboat", boat);
		Assert.Same(boat, RESOURCES.LOAD("boats/Airboat"));
		Assert.Same(boat, RESOURCES.LOAD("boats/Airboat"));
		Assert.Equal(2, RESOURCES.DICT["boats/Airboat"].linkers);
		RESOURCES.UNLOAD("boats/Airboat");
		Host.Frame(54000); // the sweep's interval
		Assert.True(RESOURCES.DICT.ContainsKey("boats/Airboat"));
		RESOURCES.UNLOAD("boats/Airboat");
		Host.Frame(54000);
		Assert.False(RESOURCES.DICT.ContainsKey("boats/Airboat"));
	}

	/// <summary>
	/// Users left before the sweep: (2,1,0) leaves 2−1=1, so it is kept; (1,2,0) has more releases
	/// than loads, so it is dropped; (1,1,1) leaves 1−1+1=1, so it is kept.
	/// </summary>
	[Theory]
	[InlineData(2, 1, 0, true)]
	[InlineData(1, 2, 0, false)]
	[InlineData(1, 1, 1, true)] // released, then taken again before the sweep
	public void TheSweepKeepsAResourceWhileItHasUsers(int loads, int unloads, int reloads, bool kept)
	{
		var res = Res();
		Host.Resource("gun", new GameObject("gun"));
		for (int i = 0; i < loads; i++) RESOURCES.LOAD("gun");
		for (int i = 0; i < unloads; i++) RESOURCES.UNLOAD("gun");
		for (int i = 0; i < reloads; i++) RESOURCES.LOAD("gun");
		res.GarbageCollect();
		Assert.Equal(kept, RESOURCES.DICT.ContainsKey("gun"));
	}

	/// <summary>
	/// Four dropped resources cause no engine unload; five cause exactly one. In both cases the
	/// sweep empties DICT.
	/// </summary>
	[Theory]
	[InlineData(4, 0)]
	[InlineData(5, 1)]
	public void FiveDroppedResourcesUnloadTheEnginesUnusedAssets(int dropped, int engineUnloads)
	{
		var res = Res();
		for (int i = 0; i < dropped; i++) { Host.Resource("r" + i, new GameObject("r" + i)); RESOURCES.LOAD("r" + i); RESOURCES.UNLOAD("r" + i); }
		res.GarbageCollect();
		Assert.Empty(RESOURCES.DICT);
		Assert.Equal(engineUnloads, Host.UnusedAssetsUnloads);
	}

	/// <summary>
	/// The fallback reads PlayerPrefs under "L" + name. A "T|" value becomes a Texture2D, an "A|"
	/// value returns null and is kept out of DICT, and a name with nothing saved also returns null
	/// but still gets a DICT entry with one linker.
	/// </summary>
	[Fact]
	public void LoadFallsBackToASavedTextureAndRefusesOtherKinds()
	{
		Res();
		PlayerPrefs.SetString("Lflag", "T|PNGDATA");
		PlayerPrefs.SetString("Lsong", "A|OGGDATA");
		Assert.IsType<Texture2D>(RESOURCES.LOAD("flag"));
		Assert.Null(RESOURCES.LOAD("song"));
		Assert.False(RESOURCES.DICT.ContainsKey("song"));
		Assert.Null(RESOURCES.LOAD("missing"));
		Assert.Equal(1, RESOURCES.DICT["missing"].linkers);
	}

	[Fact]
	public void UnloadAssetsUnloadsTheUnusedAssetsOnStart()
	{
		new GameObject("UnloadAssets").AddComponent<UnloadAssets>();
		Host.Frame();
		Assert.Equal(1, Host.UnusedAssetsUnloads);
	}

	/// <summary>
	/// The version query answers 3 and the bundle path answers a body; anything else is a 404. The
	/// bundle must be cached at version 3 under Url + name, and RETRIEVE_ASSETBUNDLE must hand it
	/// over and remove it from ASSETBUNDLE_TEMP.
	/// </summary>
	[Fact]
	public void LoadAssetbundleAsksTheVersionThenDownloadsIntoTheCache()
	{
		using var server = new LocalServer(p => p == "/BundleVersions.php?assetbundle=swamp" ? (200, "3") : p == "/swamp.assetbundle" ? (200, "BUNDLE") : (404, ""));
		RESOURCES.URL = server.Url;
		Res().StartCoroutine(RESOURCES.LOAD_ASSETBUNDLE("swamp"));
		Until(() => RESOURCES.ASSETBUNDLE_TEMP.ContainsKey("swamp"));
		Assert.True(Caching.IsVersionCached(server.Url + "swamp.assetbundle", 3));
		Assert.NotNull(RESOURCES.RETRIEVE_ASSETBUNDLE("swamp"));
		Assert.Empty(RESOURCES.ASSETBUNDLE_TEMP);
		Assert.Equal(new[] { "/BundleVersions.php?assetbundle=swamp", "/swamp.assetbundle" }, server.Asked);
	}

	/// <summary>
	/// The first load makes two requests, for the version and then the bundle. After every reply
	/// turns into a 500, the second load asks only for the version and still finishes from the
	/// cache: three requests in all, with just one for the bundle.
	/// </summary>
	[Fact]
	public void WithoutTheVersionServerTheCachedBundleIsUsedWithoutDownloading()
	{
		using var server = new LocalServer(p => p.StartsWith("/BundleVersions.php") ? (200, "2") : (200, "BUNDLE"));
		RESOURCES.URL = server.Url;
		var res = Res();
		res.StartCoroutine(RESOURCES.LOAD_ASSETBUNDLE("swamp"));
		Until(() => RESOURCES.ASSETBUNDLE_TEMP.ContainsKey("swamp"));
		RESOURCES.RETRIEVE_ASSETBUNDLE("swamp");
		server.Answer = p => (500, "");
		res.StartCoroutine(RESOURCES.LOAD_ASSETBUNDLE("swamp"));
		Until(() => RESOURCES.ASSETBUNDLE_TEMP.ContainsKey("swamp"));
		Assert.Single(server.Asked, "/swamp.assetbundle");
		Assert.Equal(3, server.Asked.Count);
	}

	[Fact]
	public void AssetbundleTestDownloadsFromTheCacheAndClearsIt()
	{
		const string url = "http://www.game-host.example/WebPlayer_Z-Beach.unity";
		// Seeding the cache lets the Download button finish without a network call.
		Host.Cached(url, 0, new byte[] { 1, 2, 3 }); // left by an earlier download: no outside call
		var tool = new GameObject("AssetbundleTest").AddComponent<AssetbundleTest>();
		Host.ClickButton("Download");
		Until(() => tool.AssetBundles.ContainsKey(url));
		Host.Frame();
		Assert.Contains("Already Cached (" + url + ",0)", Host.GUIDrawn);
		Assert.Contains(Host.GUIDrawn, s => s.StartsWith("Time to Retrieve ("));
		Host.ClickButton("Clear");
		Host.Frame();
		Assert.Contains("Cleared Cache", Host.GUIDrawn);
		Assert.False(Caching.IsVersionCached(url, 0));
	}

	/// <summary>
	/// Escape on the main menu quits, and quitting must write the prefs file into dataDir. Relaunch
	/// then reads Tutorial_Level back as 3.
	/// </summary>
	[Fact]
	public void DataIsSavedWhenThePlayerQuitsFromTheMainMenu()
	{
		Boot();
		new GameObject("MainMenu").AddComponent<GUIControls_MainMenu>();
		DATA.SET("Tutorial_Level", 3);
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.True(Host.Quitted);
		Assert.True(File.Exists(Path.Combine(dataDir, "PreviewLabs_PlayerPrefs.bin")));
		Relaunch();
		DATA.GET("Tutorial_Level", out int level);
		Assert.Equal(3, level);
	}

	/// <summary>
	/// Setting RUN makes one pass on the next frame and resets RUN to false. Each store item and
	/// level contributes a "NAME: …\nDESC: …\n" block, and the whole text is logged.
	/// </summary>
	[Fact]
	public void GenerateAllGameTextListsEveryStoreItemAndLevelText()
	{
		Boot();
		var tool = new GameObject("GenerateAllGameText").AddComponent<GenerateAllGameText>();
		tool.RUN = true;
		Host.Frame();
		var items = PlayerInfo.StoreItems.Values.SelectMany(l => l).ToList();
		Assert.NotEmpty(items);
		foreach (var item in items) Assert.Contains("NAME: " + item.Name + "\nDESC: " + item.Desc + "\n", tool.output_text);
		foreach (var level in PlayerInfo.LevelRequirements.Values) Assert.Contains("NAME: " + level.DisplayName + "\nDESC: " + level.Description + "\n", tool.output_text);
		Assert.Contains("NAME: Bayou Hunt\n", tool.output_text);
		Assert.Contains(Host.LogLines, l => l.EndsWith(tool.output_text));
		Assert.False(tool.RUN);
	}

	/// <summary>
	/// The shown rate is 1 / frame time: 0.2 s gives 5.00 (red), 0.05 s gives 20.00 (yellow), and
	/// 0.025 s gives 40.00 (green).
	/// </summary>
	[Theory]
	[InlineData(0.2f, "5.00 FPS", 0)]
	[InlineData(0.05f, "20.00 FPS", 1)]
	[InlineData(0.025f, "40.00 FPS", 2)]
	public void HUDFPSShowsTheFrameRateInItsColour(float frame, string shown, int colour)
	{
		var go = new GameObject("FPS");
		var text = go.AddComponent<GUIText>();
		go.AddComponent<HUDFPS>();
		Host.Frame(frame);
		Assert.Equal(shown, text.text);
		Assert.Equal(new[] { Color.red, Color.yellow, Color.green }[colour], text.material.color);
		Assert.Null(GameObject.Find("FPS")); // this build has no UseFPSDebug: the counter removes itself after its first frame
	}

	[Fact]
	public void AmbientSoundPlaysItsLoopAndRandomSoundsAtTheSoundLevel()
	{
		Boot();
		DATA.SET("sound_level", "0.5");
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		// The object stays inactive while its fields are filled, so the controller's start-up sees
		// them only when it is activated on the next line but one.
		var go = new GameObject("Ambient"); go.active = false;
		var amb = go.AddComponent<AmbientSoundController>();
		amb.ambientAudioSource = go.AddComponent<AudioSource>();
		amb.constantLoop = Host.NewAudioClip("swamp_loop", 30); amb.constantVolume = 0.6f;
		amb.oneShots = new[] { Host.NewAudioClip("frog", 2) }; amb.oneShotVolumes = new[] { 0.8f }; amb.volVariation = 0;
		go.active = true;
		Host.Frame();
		Assert.Same(cam.transform, go.transform.parent);
		var loop = Assert.Single(Host.Played);
		// Loop volume is constantVolume times the sound level: 0.6 × 0.5 = 0.3.
		Assert.Equal(("swamp_loop", 0.3f, true), (loop.clip.name, loop.volume, loop.source.loop));
		Host.Run(5.2f);
		var shot = Host.Played[1];
		Assert.Equal("frog", shot.clip.name);
		// Expected one-shot volume: its own 0.8 × 0.7 × sound level 0.5 = 0.28, checked to four
		// places.
		Assert.Equal(0.8f * 0.7f * 0.5f, shot.volume, 4);
		Assert.InRange(shot.source.pitch, 0.85f, 1.15f); // 1 give or take the pitch variation
		Assert.Equal("Temp FX Sounds", shot.source.transform.parent.name);
		Assert.Equal(2, Host.Played.Count);
	}

	[Fact]
	public void CloudSpreadSetsItsParticlesEnergies()
	{
		var go = new GameObject("Clouds");
		var emitter = go.AddComponent<ParticleEmitter>();
		emitter.particles = new Particle[20];
		go.AddComponent<cloudSpread>();
		Host.Frame();
		// Particle i should get energy 0.5 + i % 16, so the values repeat every 16: particle 17
		// gets 0.5 + 1 = 1.5.
		Assert.Equal(Enumerable.Range(0, 20).Select(i => 0.5f + i % 16), emitter.particles.Select(p => p.energy));
	}
}
