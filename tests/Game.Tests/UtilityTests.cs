/*
 * These tests check that UTILITY's string conversions read back what they write, fall back to
 * zeros or an empty array on bad input, and do not depend on the current culture. They also check
 * the two-column store info text for shipped items and where long text is wrapped.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class UtilityTests : Fresh
{
	[Fact]
	public void ConversionsReadWhatTheyWriteAndFallBackOnBadInput()
	{
		Assert.Equal(new[] { 3, 0, 7 }, UTILITY.STRING_TO_INT_ARRAY(UTILITY.INT_ARRAY_TO_STRING(new[] { 3, 0, 7 })));
		Assert.Equal(new[] { 1.5f, 2f }, UTILITY.STRING_TO_FLOAT_ARRAY(UTILITY.FLOAT_ARRAY_TO_STRING(new[] { 1.5f, 2f })));
		Assert.Equal(new[] { "a", "b" }, UTILITY.STRING_TO_STRING_ARRAY(UTILITY.STRING_ARRAY_TO_STRING(new[] { "a", "b" })));
		Assert.Equal(new Vector3(1, 2.5f, -3), UTILITY.STRING_TO_VECTOR3(UTILITY.VECTOR3_TO_STRING(new Vector3(1, 2.5f, -3))));
		// Unparsable input gives zero. A vector string with only two parts gives Vector3.zero.
		Assert.Equal((0, 0f, Vector3.zero), (UTILITY.STRING_TO_INT("x"), UTILITY.STRING_TO_FLOAT(""), UTILITY.STRING_TO_VECTOR3("1,2")));
		// One bad element empties the whole array instead of being skipped.
		Assert.Empty(UTILITY.STRING_TO_INT_ARRAY("1,x,3"));
		Assert.Equal("", UTILITY.INT_ARRAY_TO_STRING(new int[0]));
	}

	[Fact]
	public void FloatsReadWhatTheyWriteUnderACommaDecimalCulture()
	{
		var was = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, which would clash with the comma list separator if
		// the conversions followed the current culture. The finally restores the culture for other
		// tests.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Assert.Equal(new[] { 1.5f, 2f }, UTILITY.STRING_TO_FLOAT_ARRAY(UTILITY.FLOAT_ARRAY_TO_STRING(new[] { 1.5f, 2f })));
			Assert.Equal(new Vector3(1, 2.5f, -3), UTILITY.STRING_TO_VECTOR3(UTILITY.VECTOR3_TO_STRING(new Vector3(1, 2.5f, -3))));
		}
		finally { CultureInfo.CurrentCulture = was; }
	}

	[Fact]
	public void StoreInfoListsLevelStatsAndEffectsOfTheShippedItems()
	{
		Boot();
		var boat = PlayerInfo.StoreItems[0].First(i => i.Name == "Airboat");
		// The info text is a labels column and a values column joined by '|'. Top Speed is shown
		// times ten in mph, so a stat of "4" reads "40 mph".
		string[] info = UTILITY.GENERATEINFO(boat).Split('|');
		Assert.StartsWith("Requires Level:\n", info[0]);
		Assert.Contains("Top Speed:\n", info[0]);
		Assert.DoesNotContain("Top Speed Cost", info[0]);
		Assert.Contains(boat.RequiredLevel + "\n", info[1]);
		Assert.Contains(UTILITY.STRING_TO_FLOAT(boat.stats["Top Speed"]) * 10 + " mph\n", info[1]);
		var bait = PlayerInfo.StoreItems[2].First(i => i.effects.Count > 1);
		Assert.Contains("Effects:\n", UTILITY.GENERATEINFO(bait));
		Assert.Contains(bait.effects.Values.First(e => e.ContainsKey("InternalName"))["InternalName"], UTILITY.GENERATEINFO(bait).Split('|')[1]);

		// the bait's BaseStats entry has no name to show, so it adds no row on either side
		var lure = PlayerInfo.StoreItems[2].First(i => i.Name == "Thrasher Lure");
		string shown = UTILITY.GENERATEINFO(lure);
		lure.effects.Remove("BaseStats");
		Assert.Equal(UTILITY.GENERATEINFO(lure), shown);
	}

	[Fact]
	public void WrappingBreaksBeforeTheWordThatPassesTheWidth()
	{
		Boot();
		// At width 20 every word goes on its own line, each keeping its trailing space before the
		// break. At 40, "aa bb" fits on one line.
		Assert.Equal("aa \nbb \ncc", UTILITY.WRAP_A_STRING("aa bb cc", 20));
		Assert.Equal("aa bb", UTILITY.WRAP_A_STRING("aa bb", 40));
		Assert.Equal("Gators \nbite \nwhen \nthe \nwater is \nwarm.", UTILITY.WRAP_A_STRING("Gators bite when the water is warm.", 53));
		Assert.Equal("Gators bite \nwhen the \nwater is \nwarm.", UTILITY.WRAP_A_STRING("Gators bite when the water is warm.", 90));
	}
}
