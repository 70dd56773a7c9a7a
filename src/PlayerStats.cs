/*
 * Keeps the player's coin, buck and level labels in sync with PlayerInfo, re-rendering a label
 * only when its value changes. The experience bar is filled once in Start.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour {

	public ScaleHealth Experience_Bar;
	public tk2dTextMesh Level_Number;
	public tk2dTextMesh Cajun_Coins;
	public tk2dTextMesh Swamp_Bucks;
	
	/// <summary>
	/// Starting at -1 makes the first Update write every label, as long as the real values are not
	/// -1.
	/// </summary>
	private int Level = -1;
	private int CajunCoins = -1;
	private int SwampBucks = -1;

	// Use this for initialization
	void Start () {
		if(PlayerInfo.m != null) {
			if(PlayerInfo.Level < PlayerInfo.ExperienceTable.Count) {		
				// Fill fraction is experience over the requirement for the current level; for
				// example 50 / 200 gives 0.25. A level at or beyond the end of the table shows an
				// empty bar.
				Experience_Bar.SetHealth((float)PlayerInfo.Experience/PlayerInfo.ExperienceTable[PlayerInfo.Level]);
			} else {
				Experience_Bar.SetHealth(0);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (CajunCoins != PlayerInfo.CajunCoins)
		{
			CajunCoins = PlayerInfo.CajunCoins;
			Cajun_Coins.text = PlayerInfo.CajunCoins.ToString();
			// Commit re-renders the tk2d text after its text changes.
			Cajun_Coins.Commit();
		}

		if (SwampBucks != PlayerInfo.SwampBucks)
		{
			SwampBucks = PlayerInfo.SwampBucks;
			Swamp_Bucks.text = PlayerInfo.SwampBucks.ToString();
			Swamp_Bucks.Commit();
		}

		if(Level != PlayerInfo.Level) {
			Level = PlayerInfo.Level;	
			Level_Number.text = PlayerInfo.Level.ToString();
			Level_Number.Commit();
		}
	}
}
