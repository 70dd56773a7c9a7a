/*
 * Runs the camp tutorial when the saved Tutorial_Level does not exceed PlayerInfo.MAX_TUTORIAL.
 * After loading ends, it pauses the game and shows each popup in turn until a new touch begins. It
 * then counts the starting Cajun Coins in one at a time with a sound. Final_Tap closes the last
 * popups, restores transactions through StoreKitListener and loads the store.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial_Camp : MonoBehaviour
{
	public Tutorial_Popup_Manager[] tutorial_popups;
	public Tutorial_Popup_Manager Coins_Given;
	public Tutorial_Popup_Manager Tap_To_Continue;
	
	private IEnumerator Start ()
	{
		bool TOUCHED = false;
		int tutorial_level = 0;
			
		DATA.GET( "Tutorial_Level", out tutorial_level );
		
		if( tutorial_level > PlayerInfo.MAX_TUTORIAL ) yield break;
		
		while(LoadingScreen.ENABLED)
		{
			yield return null;
		}
			
		// Coins are zeroed so the count-up starts from nothing; with 50 starting coins it takes 50
		// × 0.2 = 10 seconds.
		if(PlayerInfo.CajunCoins >0) PlayerInfo.CajunCoins = 0;
		PlayerInfo.PAUSED = true;
		for( int i = 0; i < tutorial_popups.Length; i++ )
		{
			tutorial_popups[i].ForceTrigger( true );
			TOUCHED = false;
			while( TOUCHED == false )
			{
				// A cursor in its Began phase counts as a tap. The yield follows the check, so the
				// next popup's check always runs on a later frame.
				foreach(KeyValuePair<int, Input_Cursor> fingers in INPUT.Cursors)
				{
					if(fingers.Value.touch_phase != TouchPhase.Began) continue;
					TOUCHED = true;
					break;
				}
				
				yield return null;
			}
			tutorial_popups[i].Die();
		}
		
		Coins_Given.ForceTrigger(true);
		int starting_coins = UTILITY.STRING_TO_INT(PlayerInfo.Starting_Values["Starting Cajun Coins"]);
		if(Coins_Given.Tutorial_Popups.Length > 0)
		{
			Tutorial_Popup tp = Coins_Given.Tutorial_Popups[0].GetComponent<Tutorial_Popup>();
			if(tp != null)
			{
				if(tp.m_ScrollTexts.Length > 0)
				{
					// The message shows the real starting amount, read from Starting_Values.
					tp.m_ScrollTexts[0].Setup("We've given you " + starting_coins + " Cajun Coins to spend in the store.");
				}		
			}
		}
		
		for( int i = 0; i < starting_coins; i++ )
		{
			PlayerInfo.CajunCoins++;
			Sound.m.Play("cash_register", false, 0.4f);
			
			yield return new WaitForSeconds(0.2f);
		}
		
	
		Tap_To_Continue.ForceTrigger(true);
		PlayerInfo.PAUSED = false;
	}
	
	public void Final_Tap()
	{
		Tap_To_Continue.Die();
		Coins_Given.Die();
		StoreKitListener.m.RestoreTransactions();
		LoadingScreen.m.LoadingBegins("Store", true);
	}
}
