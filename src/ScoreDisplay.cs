/*
 * Shows the current character name and the score board during tutorial, hunt and race levels.
 * After each level load it resets the scores and, in race mode, hides slots 1 to 3. Each frame in
 * race mode it shows the place marker and cash taken from the hunt controller. Otherwise it sorts
 * PlayerInfo.Scores in place in descending order, refreshes changed labels, and moves the player's
 * highlight to the slot holding their score.
 */
using System;
using UnityEngine;

public class ScoreDisplay : MonoBehaviour {
	
	// The text to put the score on
	public tk2dTextMesh Name_Text;
	public tk2dTextMesh[] Score_Text;
	public Transform[] Backgrounds;
	public GameObject[] places;
	public Transform m_Background;
	
	// The score for the player
	
	private int[] m_Scores;
	/// <summary>
	/// Copied from the hunt controller's RACING flag when a level loads.
	/// </summary>
	private bool racing;
	
	GatorHunting_Controller huntController;
	
	void Awake() {
		Name_Text.text = PlayerInfo.CharacterNames[PlayerInfo.CurrentCharacterIndex];
		Name_Text.Commit();
	}
	
	bool PLAYING = false;
	
	void OnLevelWasLoaded(int level) {
		
		if(Application.loadedLevelName.StartsWith("Tutorial") || Application.loadedLevelName.StartsWith("Hunt") || Application.loadedLevelName.StartsWith("Race")) {
			PLAYING = true;
		}else {
			PLAYING = false;
			return;
		}
		PlayerInfo.MyPlace = 0;
		// -1 entries force every label to refresh on the first Update.
		m_Scores = new int[4] {-1,-1,-1,-1};
		
		PlayerInfo.Scores = new int[4];
		
		GameObject managerGO = GameObject.Find("gatorHuntManager");
		if(managerGO == null) {
			return;
		}
		
		huntController = managerGO.GetComponent<GatorHunting_Controller>();
		
		if(huntController == null) {
			return;
		}
		
		racing = huntController.RACING;
		
		if(racing) {
			// Racing shows only slot 0, and the place markers are all stacked on slot 0's
			// position.
			for(int i=1; i<4; i++ )
			{
				Backgrounds[i].gameObject.active=false;
				Score_Text[i].gameObject.active=false;
				places[i].transform.position= places[0].transform.position;
				places[i].active= false;
			}
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		
		if(!PLAYING) return;
		
		if(racing) {
			int activePlaceIndex = 0;
			
			if(huntController != null) {
				
				if(huntController.racePlace.Length > 0) {
					// racePlace[0] selects which place marker stays visible.
					int p = huntController.racePlace[0];
					for(int i=0; i<4; i++ ) {
						if(i==p) {
							places[i].SetActiveRecursively(true);
							activePlaceIndex = i;
						}else {
							places[i].SetActiveRecursively(false);
						}
					}
					Score_Text[0].text = "$" + huntController.huntResultCash[0].ToString();
					Score_Text[0].Commit();
				}
				// With a controller present the race branch stops here, so the per-slot score loop
				// below runs only when huntController is null.
				return;
			}
					
			for(int i=0; i<4; i++ ) {
					
				if(m_Scores[i] != PlayerInfo.Scores[i])
				{
					m_Scores[i] = PlayerInfo.Scores[i];
					Score_Text[i].text = "$"+m_Scores[i].ToString();
					Score_Text[i].Commit();
				}
			}
			
		}else {
					
		
			// The player's score is read at their previous slot before the in-place sort reorders
			// PlayerInfo.Scores.
			int my_score = PlayerInfo.Scores[PlayerInfo.MyPlace];
			Array.Sort(PlayerInfo.Scores);
			Array.Reverse(PlayerInfo.Scores);
		
			
			
			
			bool gotLoc = false;
			for(int i = 0; i < 4; i++)
			{
				if(m_Scores[i] != PlayerInfo.Scores[i])
				{
					m_Scores[i] = PlayerInfo.Scores[i];
					Score_Text[i].text = "$"+m_Scores[i].ToString();
					Score_Text[i].Commit();
				}
				// Ties go to the highest matching slot. For example, scores {10,30,20,5} with
				// MyPlace 0 give my_score 10, which after sorting to {30,20,10,5} is found at slot
				// 2, so MyPlace becomes 2 and m_Background moves to Backgrounds[2].
				if(!gotLoc && m_Scores[i] == my_score)
				{
					m_Background.localPosition = Backgrounds[i].localPosition;
					Backgrounds[i].gameObject.active = false;
					PlayerInfo.MyPlace = i;
					gotLoc=true;
				}else {
					Backgrounds[i].gameObject.active = true;
				}
			}
		}
	}
}
