/*
 * Checks that int, string and float values set in DATA before an application pause are read back
 * after a relaunch.
 */
using UnityEngine;
using Xunit;

public class DataTests : Fresh
{
	[Fact]
	public void DataKeepsValuesAcrossASaveAndAFreshLoad()
	{
		new GameObject("DATA").AddComponent<DATA>();
		DATA.SET("coins", 12); DATA.SET("name", "Gator Bob"); DATA.SET("sound_level", 0.5f);
		Host.ApplicationPause(true);
		Relaunch();
		DATA.GET("coins", out int coins); DATA.GET("name", out string name); DATA.GET("sound_level", out float level);
		Assert.Equal((12, "Gator Bob", 0.5f), (coins, name, level));
	}
}
