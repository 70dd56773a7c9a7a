/*
 * Collects the game's visible text into one string for a full listing, grouped under headed
 * sections by screen or popup, and prints it to the Unity console. Update polls a public flag
 * every frame, and when it is set, Update clears it, calls Generate and logs the result. Generate
 * rebuilds output_text from empty by appending fixed lines in a set order. In the store-item and
 * level-name sections it reads entries from PlayerInfo.StoreItems and
 * PlayerInfo.LevelRequirements, so those sections only list what has been loaded into PlayerInfo
 * at the moment of the run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The component does nothing until RUN is set, for example from the Inspector at play time, and
/// then produces exactly one listing per time the flag is set.
/// </summary>
public class GenerateAllGameText : MonoBehaviour {
	/// <summary>
	/// Setting this to true asks for one generation on the next Update; it reads back as false
	/// again once that run has started.
	/// </summary>
	public bool RUN = false;
	/// <summary>
	/// Holds the text from the most recent run and is overwritten on each run, so it can be read in
	/// the Inspector after the console message scrolls away.
	/// </summary>
	public string output_text = string.Empty;
	
	// Update is called once per frame
	void Update () {
		// Checked every frame; while RUN is false the component does no work.
		if (RUN) {
			// The flag is cleared before Generate runs, so one request gives one run; if Generate
			// throws, the flag stays false and the failing run is not retried every frame.
			RUN = false;
			Generate();
			
			// The whole listing goes out as a single console message rather than one message per
			// line.
			Debug.Log ( output_text );
		}
	}
	
	/// <summary>
	/// Every append is a fixed string except in the two loops over PlayerInfo, so output differs
	/// between runs only through what PlayerInfo holds.
	/// </summary>
	void Generate() {
		// Starting from empty keeps a second run from appending onto the first run's text.
		output_text = string.Empty;
		
		// Start with level -> field -> value
		// Main Menu
		output_text += "==== Main Menu (LEVEL) ====";
		// A newline after each entry puts one entry per line in the listing.
		output_text += "\n";
		// A suffix in parentheses such as (Button), (Label) or (Title) records what kind of UI
		// element carries the text; lines with no suffix carry no element kind.
		output_text += "About (Button)";
		output_text += "\n";
		output_text += "Play (Button)";
		output_text += "\n";
		output_text += "Options (Button)";
		output_text += "\n";
		
		// About
		output_text += "==== About (LEVEL) ====";
		output_text += "\n";
		output_text += "About (Title)";
		output_text += "\n";
		output_text += "Back (Button)";
		output_text += "\n";
		// The credits that follow are written as alternating headings and names, each on its own
		// line, in the order shown.
		output_text += "OBMELIA Games";
		output_text += "\n";
		output_text += "CEO";
		output_text += "\n";
		output_text += "Dana Whitfield";
		output_text += "\n";
		output_text += "Creative Director/Lead Designer";
		output_text += "\n";
		output_text += "Colin Brandt";
		output_text += "\n";
		output_text += "Technical Director/Lead Programmer";
		output_text += "\n";
		output_text += "Evan Marsh";
		output_text += "\n";
		output_text += "Programmer";
		output_text += "\n";
		output_text += "Noel Farrow";
		output_text += "\n";
		output_text += "Senior Artist";
		output_text += "\n";
		output_text += "Grant Holloway";
		output_text += "\n";
		output_text += "UI Art";
		output_text += "\n";
		output_text += "Owen Tally";
		output_text += "\n";
		output_text += "Artists";
		output_text += "\n";
		output_text += "Reid Calloway";
		output_text += "\n";
		output_text += "Miles Dorsey";
		output_text += "\n";
		output_text += "Glen Harper";
		output_text += "\n";
		output_text += "Wade Corbin";
		output_text += "\n";
		output_text += "Sound";
		output_text += "\n";
		output_text += "Felix";
		output_text += "\n";
		output_text += "Simon";
		output_text += "\n";
		output_text += "Special Thanks";
		output_text += "\n";
		output_text += "Paul Renner";
		output_text += "\n";
		output_text += "Neil Voss";
		output_text += "\n";
		output_text += "Igor Petrak";
		output_text += "\n";
		output_text += "Lewis Crane";
		output_text += "\n";
		output_text += "ZALRILIO Networks";
		output_text += "\n";
		output_text += "Senior Producer, Games";
		output_text += "\n";
		output_text += "Victor Hale";
		output_text += "\n";
		output_text += "VP of Business Development, Games";
		output_text += "\n";
		output_text += "Nora Keats";
		output_text += "\n";
		output_text += "SVP, Games";
		output_text += "\n";
		output_text += "Tess Lindqvist";
		output_text += "\n";
		
		// Options
		output_text += "\n";
		output_text += "==== Options (LEVEL) ====";
		output_text += "\n";
		output_text += "Options (Title)";
		output_text += "\n";
		output_text += "Back (Button)";
		output_text += "\n";
		output_text += "Music (Label)";
		output_text += "\n";
		output_text += "Sound (Label)";
		output_text += "\n";
		output_text += "Version #.####";
		output_text += "\n";
		
		// Tutorial 1
		output_text += "\n";
		output_text += "==== Tutorial Screen 1 ====";
		output_text += "\n";
		output_text += "You're invited to a big tournament in the swamp.";  // Note: text in TextMeshPro (TMP)
		output_text += "\n";
		output_text += "Get ready to use your gator hunting skills to win the grand prize: a deed to your own parcel of land.";  // Note: text in TextMeshPro (TMP)
		output_text += "\n";
		output_text += "Win the land and you'll be able to hunt whenever you want. It comes with a house, a shop and a dock. ";  // Note: text in TextMeshPro (TMP)
		output_text += "\n";
		output_text += "Get out there and catch some gators!";  // Note: text in TextMeshPro (TMP)
		output_text += "\n";
		// No newline follows this entry; the two newlines that open the next section end this line
		// and then leave one blank line before its header.
		output_text += "Enter Tournament (Button)";
		
		// Hunt
		output_text += "\n";
		output_text += "\n";
		output_text += "==== In Game Text ====";
		output_text += "\n";
		output_text += "Hunt Finished";
		output_text += "\n";
		
		// Hunt Level 1
		output_text += "Gator Lost";
		output_text += "\n";
		output_text += "Time Up! Collect Gators!";
		output_text += "\n";
		
		// Level 1 Tutorial Text
		output_text += "==== Other Tutorial Text ====";
		// This header is written straight after the last newline, so no blank line separates it
		// from the hunt lines above.
		output_text += "\n";
		output_text += "Boat Health";
		output_text += "\n";
		output_text += "Drive Boat";
		output_text += "\n";
		output_text += "Your Score";
		output_text += "\n";
		output_text += "Move Closer";
		output_text += "\n";
		output_text += "Tap On Symbol";
		output_text += "\n";
		output_text += "Select a Trap";
		output_text += "\n";
		output_text += "Find More Traps";
		output_text += "\n";
		output_text += "Follow the Arrow";
		output_text += "\n";
		output_text += "Shoot Gator";
		output_text += "\n";
		output_text += "Fire Gun";
		output_text += "\n";
		output_text += "Tap Gator";
		output_text += "\n";
		output_text += "Set More Traps";
		output_text += "\n";
		output_text += "Catch More Gators";
		output_text += "\n";
		
		// Results
		output_text += "\n";
		output_text += "==== Results (LEVEL) ====";
		output_text += "\n";
		output_text += "Results (Title)";
		output_text += "\n";
		output_text += "Caught Gators (Label)";
		output_text += "\n";
		output_text += "Your Time (Label)";
		output_text += "\n";
		output_text += "Swamp Experiance (Label)";
		output_text += "\n";
		output_text += "Gator Profits (Label)";
		output_text += "\n";
		output_text += "Race Profits (Label)";
		output_text += "\n";
		output_text += "Biggest Gator (Label)";
		output_text += "\n";
		output_text += "Unlocked Store Item";
		output_text += "\n";
		output_text += "Unlocked New Race";
		output_text += "\n";
		output_text += "Unlocked New Hunt";
		output_text += "\n";
		output_text += "Continue (Button)";
		output_text += "\n";
		output_text += "1st Place (graphic)";
		output_text += "\n";
		output_text += "2nd Place (graphic)";
		output_text += "\n";
		output_text += "3rd Place (graphic)";
		output_text += "\n";
		output_text += "4rd Place (graphic)";
		output_text += "\n";
		output_text += "YOU NEED MORE CAJUN COINS (LABEl)";
		output_text += "\n";
		output_text += "No (Button)";
		output_text += "\n";
		output_text += "Yes (Button)";
		output_text += "\n";
		output_text += "DOUBLE YOUR REWARD FOR 10 CAJUN COINS? (Label)";
		output_text += "\n";
		output_text += "Play Again (Button)";
		output_text += "\n";
		output_text += "To Camp (Button)";
		output_text += "\n";
		output_text += "To Map (Button)";
		output_text += "\n";
		
		// End Level 1 Tutorial
		output_text += "\n";
		output_text += "==== Tutorial Screen 2 ====";
		output_text += "\n";
		output_text += "You did it! You won your own piece of land in the bayou. You're officially a swamper now!"; // Note: text in TextMeshPro (TMP)
		output_text += "\n";
		output_text += "Have a look at the map in camp for new hunts and races. Be sure to check out the shop for extra boats, guns, traps and more."; // Note: text in TextMeshPro (TMP)
		output_text += "\n";
		output_text += "Good luck and welcome to the bayou!";   // Note: text in TextMeshPro (TMP)
		output_text += "\n";
		output_text += "Go To Camp (Button)";
		output_text += "\n";
		
		// Camp
		output_text += "\n";
		output_text += "==== Camp (LEVEL) ====";
		output_text += "\n";
		output_text += "Exit (Button)";
		output_text += "\n";
		output_text += "Boat (Label)";
		output_text += "\n";
		// Every append writes one line, so the repeated entry appears four times in the output
		// with no deduplication.
		output_text += "Boat (Label)";
		output_text += "\n";
		output_text += "Boat (Label)";
		output_text += "\n";
		output_text += "Boat (Label)";
		output_text += "\n";
		
		// Camp tutorial text
		output_text += "==== Camp Tutorial Text ====";
		output_text += "\n";
		output_text += "Level and Experience";
		output_text += "\n";
		output_text += "Cajun Coins";
		output_text += "\n";
		output_text += "Swamp Bucks";
		output_text += "\n";
		output_text += "Tap the shopt to buy items";
		output_text += "\n";
		output_text += "Tap on the map to hunt and race";
		output_text += "\n";
		output_text += "Tap on the boat to select and upgrade";
		output_text += "\n";
		output_text += "Tap to equip traps and gear";
		output_text += "\n";
		output_text += "Tap to configure your camp";
		output_text += "\n";
		output_text += "Tap here for help";
		output_text += "\n";
		output_text += "We've given you some Cajun Coins. Spend them in the store.";
		output_text += "\n";
		output_text += "Tap here to continue.";
		output_text += "\n";
		
		// Store tutorial text
		output_text += "==== Store Tutorial Text ====";
		output_text += "\n";
		output_text += "Tap the Trap icon";
		output_text += "\n";
		output_text += "Purchase the trap";
		output_text += "\n";
		// The repeated entry is written twice, once per append.
		output_text += "Purchase the trap";
		output_text += "\n";
		output_text += "Your new trap has been equipped";
		output_text += "\n";
		output_text += "You can buy more cajun coins here";
		output_text += "\n";
		
		// Store
		output_text += "\n";
		output_text += "==== Store (LEVEL) ====";
		output_text += "\n";
		output_text += "Swamp Store (Title)";
		output_text += "\n";
		output_text += "To Camp (Button)";
		output_text += "\n";
		output_text += "Buy Cajun Coins (Button)";
		output_text += "\n";
		output_text += "Back To Store (Button)";
		output_text += "\n";
		output_text += "TRANSACTION CANCELLED (Label)";
		output_text += "\n";
		output_text += "Ok (Button)";
		output_text += "\n";
		output_text += "AN UNKNOWN ERROR OCCURED (Label)";
		output_text += "\n";
		output_text += "PURCHASE FAILED (Label)";
		output_text += "\n";
		output_text += "YOU NEED MORE SWAMP BUCKS (Label)";
		output_text += "\n";
		output_text += "YOU NEED MORE CAJUN COINS (Label)";
		output_text += "\n";
		output_text += "YOU NEED MORE LEVELS (Label)";
		output_text += "\n";
		output_text += "MAXIMUM TRAP QUANTITY REACHED (Label)";
		output_text += "\n";
		output_text += "PROCESSING ... (Label)";
		output_text += "\n";
		output_text += "SUCCESS! (Label)";
		output_text += "\n";
		output_text += "CONNECTION TIMEOUT (Label)";
		output_text += "\n";
		
		// StoreItem
		output_text += "\n";
		output_text += "==== StoreItem Name and Description ====";
		output_text += "\n";
		// StoreItems is walked by index, and each element is itself enumerated as a group of
		// StoreItem; for example, two groups holding three items and one item give eight lines, a
		// NAME and a DESC for each of the four items, in group order then item order.
		for ( int i = 0; i < PlayerInfo.StoreItems.Count; i++ ) {
			foreach( StoreItem item in PlayerInfo.StoreItems[i] ) {
				// Name and Desc are joined in as they stand, with the NAME: and DESC: prefixes
				// marking which field each line came from.
				output_text += "NAME: " + item.Name + "\n";
				output_text += "DESC: " + item.Desc + "\n";
			}
		}
		
		// Map
		output_text += "\n";
		output_text += "==== The Map (LEVEL) ====)";
		output_text += "\n";
		output_text += "To Camp (Button)";
		output_text += "\n";
		output_text += "Exit (Button)";
		output_text += "\n";
		output_text += "Exit (Button)";
		output_text += "\n";
		output_text += "Enter Race (Button)";
		output_text += "\n";
		output_text += "Enter Hunt (Button)";
		output_text += "\n";
		output_text += "Leaderboards (Button)";
		output_text += "\n";
		output_text += "Return to Camp";
		output_text += "\n";
		
		// Map Names and Desc
		output_text += "\n";
		output_text += "==== Level Display Names and Description ====";
		output_text += "\n";
		// Each LevelRequirements entry gives two lines in the dictionary's enumeration order,
		// which is not sorted by key.
		foreach( KeyValuePair<string, LevelDetails> item in PlayerInfo.LevelRequirements ) {
			// Only the LevelDetails value is written; the dictionary key itself does not appear in
			// the listing.
			output_text += "NAME: " + item.Value.DisplayName + "\n";
			output_text += "DESC: " + item.Value.Description + "\n";
		}
		
		// Map Help
		output_text += "\n";
		output_text += "==== The Map Help (GUI POPUP) ====";
		output_text += "\n";
		// The help popup text is written as plain sentences with no element-kind suffix.
		output_text += "Your level, experience, swamp bucks and Cajun coins are shown in the upper right panel";
		output_text += "\n";
		output_text += "Racing events are marked with a boat";
		output_text += "\n";
		output_text += "Hunting events are marked with a gator";
		output_text += "\n";
		output_text += "Tap on an event to bring up details and leaderboards";
		output_text += "\n";
		output_text += "Locks represent events you cannot access yet. Tap on a locked event to see the level it opens at.";
		output_text += "\n";
		output_text += "Tap on your camp to return to camp";
		output_text += "\n";
		output_text += "Use your fingers to move the map to see more events";
		output_text += "\n";
		
		// Boat Config (Boat Selection/Upgrading)
		output_text += "\n";
		output_text += "==== Boat Configure (LEVEL) ====";
		output_text += "\n";
		output_text += "To Camp (Button)";
		output_text += "\n";
		output_text += "Durability (Label)";
		output_text += "\n";
		output_text += "Armor (Label)";
		output_text += "\n";
		output_text += "Top Speed (Label)";
		output_text += "\n";
		output_text += "Accel (Label)";
		output_text += "\n";
		output_text += "Control (Label)";
		output_text += "\n";
		output_text += "Upgrade (Button)";
		output_text += "\n";
		output_text += "Upgrade for $### (Label)";
		output_text += "\n";
		output_text += "Yes (Button)";
		output_text += "\n";
		output_text += "No (Button)";
		output_text += "\n";
		// Like the upgrade-price line above, this text is written as it stands, with the price
		// characters unchanged.
		output_text += "You need and do not have $### (Label)";
		output_text += "\n";
		output_text += "Ok (Button)";
		output_text += "\n";
		
		// Boat Config (Boat Selection/Upgrading) Help
		output_text += "\n";
		output_text += "==== Boat Configure Help (GUI POPUP) ====";
		output_text += "\n";
		output_text += "This area is where you can select which boat you want to take on hunts and races. You can also upgrade your boat and buy new boats.";
		output_text += "\n";
		output_text += "Tap on the upgrade button to upgrade your boat";
		output_text += "\n";
		output_text += "Tap on a boat you own to see its stats";
		output_text += "\n";
		output_text += "Tap on the arrows or swipe to select different boats";
		output_text += "\n";
		output_text += "The boat on screen is the boat you have selected for hunts and races";
		output_text += "\n";
		output_text += "Tap the buy button to go to the store and buy a boat";
		output_text += "\n";
		
		// Char and House Config
		output_text += "\n";
		output_text += "==== Camp Configure (LEVEL) ====";
		output_text += "\n";
		output_text += "Camp Setup (Title)";
		output_text += "\n";
		output_text += "To Camp (Button)";
		output_text += "\n";
		output_text += "Dock(Label)";
		output_text += "\n";
		output_text += "House (Label)";
		output_text += "\n";
		output_text += "Shop (Label)";
		output_text += "\n";
		output_text += "Buy Now (Button)";
		output_text += "\n";
		
		// The blank line written here separates the Camp Configure section from the Character
		// Configure section that follows.
		output_text += "\n";
		output_text += "==== Character Configure (LEVEL) ====";
		output_text += "\n";
		output_text += "Edit Character (Title)";
		output_text += "\n";
		output_text += "To Camp (Button)";
		output_text += "\n";
		
		// Char and House Config Help
		output_text += "\n";
		output_text += "==== Character Configure Help (GUI POPUP) ====";
		output_text += "\n";
		output_text += "Tap on the tabs to select different categories";
		output_text += "\n";
		output_text += "Tap on items to equip them and see details in the bottom right panel";
		output_text += "\n";
		output_text += "You can equip up to six traps, Tap on available traps to select and unselect them";
		output_text += "\n";
		output_text += "Tap on the buy button to go to the store ";
		output_text += "\n";
		output_text += "Use your finger to rotate the character on the left";
		output_text += "\n";
		
		// Premium
		output_text += "\n";
		// Premium popup labels are the last section written.
		output_text += "==== Premium (GUI POPUP) ====";
		output_text += "\n";
		output_text += "Hunt Gators Better With a New Gun (Label)";
		output_text += "\n";
		output_text += "Go Faster With New Boats (Label)";
		output_text += "\n";
		output_text += "Hunt Better With New Traps (Label)";
		// The final newline ends the text; the finished string is left in output_text for Update
		// to log.
		output_text += "\n";
	}
}
