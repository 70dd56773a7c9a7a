using System.Linq;
using UnityEngine;
using Xunit;

public class HuntTests : Fresh
{
	const string Chicken = "3fd92732-f26f-46ec-b2ff-ffad9bdef9b0", Duck = "00000002-0000-0000-0000-000000000010";
	GatorHunting_Controller c;
	Boat_Controller Me { get { return c.playerBoat; } }
	string Clock { get { return GameObject.Find("clock").GetComponent<tk2dTextMesh>().text; } }
	bool Shown(string text) { return Object.FindObjectsOfType(typeof(tk2dTextMesh)).Any(t => ((tk2dTextMesh)t).text == text); }

	void Begin(float huntTime = 90, params pickupTypes[] pickups)
	{
		c = HuntScene.Start(Boot, huntTime, pickups);
		Assert.Equal(GameState.Countdown, c.m_GameState);
		Host.Run(4);
		Assert.Equal(GameState.Hunting, c.m_GameState);
	}

	// Next to a trap, taps it and picks the bait of a menu slot.
	int Bait(int slot)
	{
		int i = HuntScene.NearestTrap(Me.transform.position);
		HuntScene.Put(c.trapTriggers[i].transform.position + new Vector3(-1, 0, -1));
		Host.Frame();
		HuntScene.TapWorld(c.traps[i].spriteMain.transform.position);
		Assert.Equal(GameState.ChoosingBait, c.m_GameState);
		Host.Run(1);
		HuntScene.TapGui(c.baitSprites[slot].transform.position);
		return i;
	}

	[Fact]
	public void AHuntFromCountdownToResults()
	{
		Begin();
		Assert.Matches(@"^1:2\d$", Clock);
		Assert.True(HuntScene.DriveTo(HuntScene.PickupPos[0], 1.2f));
		Assert.Equal(10, PlayerInfo.GatorProfits);

		int i = HuntScene.NearestTrap(Me.transform.position);
		Assert.True(HuntScene.DriveTo(c.trapTriggers[i].transform.position, 1.5f));
		Host.Run(1.5f);
		Assert.Equal(trapStatesEnum.icon_green, c.traps[i].trapState);
		for (int used = 1; used < 5 && c.traps[i].trapState != trapStatesEnum.myGator; used++)
		{
			for (int k = 0; k < 10 && c.traps[i].trapState != trapStatesEnum.icon_green; k++) Host.Run(1);
			HuntScene.TapWorld(c.traps[i].spriteMain.transform.position);
			Assert.Equal(GameState.ChoosingBait, c.m_GameState);
			Host.Run(1);
			var chicken = c.baitSprites[0];
			Assert.Equal(HuntScene.BaitSpriteId + 1, chicken.GetComponent<tk2dSprite>().spriteId);
			Assert.Equal("BASIC", chicken.transform.Find("type").GetComponent<tk2dTextMesh>().text);
			HuntScene.TapGui(chicken.transform.position);
			Assert.Equal(GameState.Hunting, c.m_GameState);
			Assert.Equal(trapStatesEnum.myTrap, c.traps[i].trapState);
			Assert.Equal((99 - used).ToString(), PlayerInfo.PlayerOwnedItems[Chicken]);
			for (int k = 0; k < 40 && c.traps[i].trapState == trapStatesEnum.myTrap; k++) Host.Run(1);
		}
		Assert.Equal(trapStatesEnum.myGator, c.traps[i].trapState);
		Assert.True(Shown("TRAP SPRUNG!"));
		var gator = c.traps[i].mainObj.GetComponent<gatorScript>();
		for (int k = 0; k < 5 && gator.state != gatorScript.gatorStates.died; k++)
		{
			HuntScene.DriveTo(gator.transform.position, 3, 5);
			HuntScene.Shoot(() => gator.transform.position, 4, () => gator.state == gatorScript.gatorStates.died);
		}
		Assert.Equal(gatorScript.gatorStates.died, gator.state);
		Assert.Contains(Host.Played, p => p.clip.name == "bang");
		Host.Run(0.5f);
		HuntScene.TapWorld(c.traps[i].spriteArrow.transform.position);
		Assert.Equal(gator.twk_stat_dollars, c.huntResultCash[0]);
		Assert.Equal(gator.twk_stat_xp, c.huntResultXP);
		Assert.Equal(gator.twk_stat_weight, PlayerInfo.caughtGators.Single().weight);
		Assert.True(Shown("$" + gator.twk_stat_dollars));

		string chickens = PlayerInfo.PlayerOwnedItems[Chicken];
		bool aiGators = false, over = false;
		for (int k = 0; k < 120 && Application.loadedLevelName == "Hunt_Bayou"; k++)
		{
			aiGators |= c.traps.Any(t => t.ownerID > 0 && t.trapState == trapStatesEnum.aiGator);
			over |= Clock == "0:00" && GameObject.Find("hunt over(Clone)") != null;
			Host.Run(1);
		}
		Assert.True(aiGators && over);
		Assert.Equal("ConfigureCharacter_Results", Application.loadedLevelName);
		Assert.Equal(LevelType.GatorHunting, PlayerInfo.Level_Type);
		var level = PlayerInfo.LevelRequirements["Hunt_Bayou"];
		int place = PlayerInfo.MyPlace;
		Assert.Equal(10 + gator.twk_stat_dollars + new[] { level.SwampBucks_place_1, level.SwampBucks_place_2, level.SwampBucks_place_3, level.SwampBucks_place_4 }[place], PlayerInfo.GatorProfits);
		Assert.Equal(gator.twk_stat_xp + new[] { level.EXP_place_1, level.EXP_place_2, level.EXP_place_3, level.EXP_place_4 }[place], PlayerInfo.SwamperExperience);

		DATA.GET("PlayerOwnedItems", out string saved);
		Assert.Contains(Chicken + ":" + chickens + "|", saved);
	}
}
