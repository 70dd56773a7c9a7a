/*
 * Runs one swamp level as either a boat race or a gator hunt, chosen by RACING. Start builds the
 * level: the four boats, pickups, and either the checkpoints or the trap icons. It then waits
 * until LOADEDCHARACTERS reaches 8 and enters a countdown state. Each frame, Update reads touches
 * into tapObj, ticks the pickup timers and runs the race or hunt branch of the m_GameState
 * machine. In a hunt, each trap in the traps array, which is index-aligned with trapTriggers,
 * cycles from yellow icon to green, bait chosen, armed, gator spawned, then collected or escaped,
 * then red cooldown. AI boats call the public helpers that read and claim those same traps, and
 * the final cash, XP and gator records are written into PlayerInfo before the results scene loads.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

public class GatorHunting_Controller : MonoBehaviour
{
    /// <summary>
    /// Picks the race or hunt path in Start and Update, and which pickup prefab list getPickup
    /// draws from.
    /// </summary>
    public bool	RACING = false;
    /// <summary>
    /// OnLap compares lapsCompleted against this; with 2 laps, lapsCompleted 1 shows "FINAL LAP!".
    /// </summary>
    public int tweakRACE_laps = 2; 
    /// <summary>
    /// Seconds an armed trap waits before rolling for a gator when its bait slot has no positive
    /// attractTime; also the attractTime fallback in getBaitStats.
    /// </summary>
    public float tweakTrapWaitTime = 30;
    /// <summary>
    /// Starting value of a trap's timer once a gator spawns; the gator escapes when it runs out.
    /// Also the escapeTime fallback for bait without base stats.
    /// </summary>
    public float tweakGatorEscapeTime = 60;
    /// <summary>
    /// Seconds a trap stays in icon_red after a failed roll or a finished gator before it returns
    /// to icon_yellow.
    /// </summary>
    public float tweakTrapCoolDownTime = 30;
    public float tweakBigShotTime = 40;
    /// <summary>
    /// firstBaitID is the sprite id of the bait prefab, read in Start. Bait sprites use firstBaitID
    /// plus the bait number, so updateChoosingBait recovers the chosen bait by subtracting it from
    /// a tapped sprite's id.
    /// </summary>
    [HideInInspector]
    public int firstBaitID = -1;
    public float tweakNoReloadTime = 60;
    /// <summary>
    /// Duration timerSpeedup is set to when a speedup pickup is taken during a race; the next field
    /// is the hunt duration.
    /// </summary>
    public float tweakTimerSpeedupRacing = 4;
    public float tweakTimerSpeedup = 4;
    /// <summary>
    /// Length of the countdown row shown for an auto-crit pickup.
    /// </summary>
    public float tweakTimerCrit = 40;
    
    public float tweakSpeedupSpeed = 10;
    public float tweakRespawnBoatTime = 10;
    /// <summary>
    /// Fallback catch percent per gator type when a trap trigger has no GizmoDisplay. Bait without
    /// base stats gets failChance 100 minus this, e.g. 100 - 70 = 30.
    /// </summary>
    public float tweakCatchPercent = 70;
    public int tweakRaceGatorCash = 20;
    /// <summary>
    /// Sprite id for the screen-edge arrow of a player's gator; the id one above it is the greened
    /// variant used when the trap timer is under 20 or when a trap is reset.
    /// </summary>
    public int spriteGreenArrowID = 14;
	public int  spriteGatorArrowID = 16;
    /// <summary>
    /// Index of the trap whose bait selector is open. updateTraps sets it when a green trap is
    /// tapped and exitSelector applies the choice to it.
    /// </summary>
    private int  chooseTrapID = -1;
    /// <summary>
    /// Count of boats that have crossed the finish; the player's place is this count minus one at
    /// the moment it finishes.
    /// </summary>
    private int  numRaceFinished = 0;
    /// <summary>
    /// aiTapped holds the boat index of an AI that claimed a trap through BaitNearFreeTrap, or -1.
    /// The icon_green_selected case reads it, hands the trap to that boat and resets it to -1.
    /// </summary>
    [HideInInspector]
    public int aiTapped = -1;
    
    public bool testInEditor = false;
    public bool tweak_LAST_TWEAK = false;
    public GameObject[] Bullet_Prefabs;
    public GameObject prefabNavBot = null;
    public GameObject prefabTrapModel = null;
    public GameObject prefabBaitSprite = null;
    public GameObject prefabAimerArc = null;
    public GameObject prefabPickupTimer = null;
    public GameObject[] prefabHuntPickups = null;
    
    public GameObject[] prefabRacePickups = null;
    public GameObject[] prefabGators = null;
    public GameObject[] prefabGuns = null;
    public GameObject prefabBoat = null;    
	[HideInInspector]
	public float levelDifficulty = 0;    
	/// <summary>
	/// Serves two purposes: during the countdown it holds the fraction of a second left before the
	/// next tick, and during a race it accumulates elapsed seconds.
	/// </summary>
	public float raceTimer = 0;
	/// <summary>
	/// Seconds spent in race_over; the results scene loads once this passes 5.
	/// </summary>
	private float raceOverTimer = 0;
	[HideInInspector]
	public int raceTimerInt = 0;
	private float finishTime = 0;
    [HideInInspector]	
	public int numCheckPoints = 0;
	[HideInInspector]
	public int raceFinishID = 0;
    public GameObject prefabTrapSprite = null;
	public GameObject prefabArrowSprite = null;
	public GameObject prefabTextRaceOver = null;
	public GameObject prefabTextHuntOver = null;
	public GameObject prefabTextTrapSprung = null;    
    public GameObject prefabPointerSprite = null;
    public int sprIDgreen;
    public int sprIDyellow;
    public int sprIDred;
    /// <summary>
    /// Copied into currHuntTime by setupHuntLevel. currHuntTime counts down, is pinned at -1 when
    /// time runs out, and drops further toward -4 during the end-of-hunt delay.
    /// </summary>
    public float totalHuntTime;
    [HideInInspector]
    public float currHuntTime;
    
    //sound
    public AudioClip sound_kaChing;
    public AudioClip sound_pickup;
    public AudioClip sound_menuClick;
    public AudioClip sound_menuClank;
    public AudioClip sound_raceReady;
    public AudioClip sound_raceStart;
    public AudioClip sound_raceEnd;
    public AudioClip sound_raceCrowdWin;
    public AudioClip sound_motor_idle;
    public AudioClip sound_motor_roar;
    public AudioClip	sound_boatHitBoat;
    public AudioClip sound_boatHitWood;
    public AudioClip sound_boatHitLand;
    public AudioClip[] sound_shootGun;
    public AudioClip sound_reloadGun;
    public AudioClip[] sound_voice_remark;
    public AudioClip sound_gator_shot;
    public AudioClip[] sound_gator_voice;
    public AudioClip[] sound_placeTrap;
    //lists/arrays
    [HideInInspector]
    public List<Boat_Controller> boats = null;
    private List<gatorScript> gators = null;
    [HideInInspector]
    public Boat_Controller playerBoat = null;
    private List<PickupTimerScript> pickupTimers = null;
    /// <summary>
    /// One entry per trap trigger, in the same order as trapTriggers, so one index addresses a
    /// trigger, its icons, its gator and its state.
    /// </summary>
    [HideInInspector]
    public trapGator[] traps = null;
    private GameObject[] spawnTriggers = null;
    [HideInInspector]
    public GameObject[] trapTriggers = null;
    private GameObject[] pickupTriggers = null;
    private GameObject soundContainer = null;
    private GameObject baitSelector = null;
    private GameObject baitParent = null;
    [HideInInspector]
    public GameObject[] baitSprites = null;
    private int[] baitSpriteTypes = null;
    private	int	baitSelected = 1;
    private	int	baitSlotSelected = 0;    
    private GameObject WaterObject = null;

    [HideInInspector]
    public GameState m_GameState = GameState.loading;
    [HideInInspector]
    public Camera GUI_Camera = null;
    public GameObject GatorStats_Prefab;
    /// <summary>
    /// Cash earned per boat during the hunt, sized for four boats in Start; entry 0 is the player.
    /// </summary>
    [HideInInspector]
    public int[] huntResultCash;
    [HideInInspector]
    public int huntResultNumGators;    
    [HideInInspector]
    public float huntResultLongest;    
    [HideInInspector]
    public int huntResultHeaviest;    
    [HideInInspector]
    public int huntResultXP;        
    [HideInInspector]
    public float timerBigShot = 0;
    [HideInInspector]
    public float timerNoReload = 0;
    [HideInInspector]
    public float timerSpeedup = 0;
    [HideInInspector]
    public float timerCrit = 0;
    
	/// <summary>
	/// Offset applied to the camera relative to the boat.
	/// </summary>
	public Vector3 Camera_Offset=new Vector3(-7,10,-7);
	
	private GameObject gameObj=null;
	private gameplayManager gameMan=null;
    [HideInInspector]
    public GameObject tapObj=null;
    [HideInInspector]
    public GameObject tapUpObj=null;
    
	/// <summary>
	/// Start yields each frame until this reaches 8, which matches the two PlayerManager components
	/// spawnBoats adds to each of four boats.
	/// </summary>
	public int	LOADEDCHARACTERS=0;
    /// <summary>
    /// Set to 1 when the bait selector opens and reduced by 2 per second toward 0.
    /// positionBaitSelector uses it to spread and fade the bait ring in.
    /// </summary>
    private float	selectZoom=0;
    /// <summary>
    /// Ensures result values and the leaderboard score are written once per level, even though the
    /// end-of-level states run for several frames.
    /// </summary>
    private bool	sentResults=false;
    /// <summary>
    /// Whole second last shown on the hunt clock, so the text is only rebuilt when the second
    /// changes.
    /// </summary>
    private	int		oldSecs=0;
    private float	Randomly_Give_money=0;
    /// <summary>
    /// Rewritten by updateTraps each frame; true when the player boat is within 3 units of any trap
    /// trigger. The bait selector closes as soon as it turns false.
    /// </summary>
    private bool	boatCloseAnyTrap=false;
    private int pickupXP = 5;
    private int pickupCash = 10;
    /// <summary>
    /// Real time at which the latest slide-up text is scheduled; ShowSlideUpText spaces messages
    /// 2.5 seconds apart from it.
    /// </summary>
    private float nextTextTime = 0;
    /// <summary>
    /// Indexed by checkpoint ID rather than by discovery order; filled in setupRacingLevel.
    /// </summary>
    private GameObject[] checkPointObjs = null;
    /// <summary>
    /// Counts down to the next once-per-second race update in incrementRaceTime.
    /// </summary>
    private float oneSecond = 1;
    /// <summary>
    /// This and the next field are the chances (0.1 to 0.4, set in spawnBoats from the player
    /// level) that GetAiRandomTrapPos sends an AI boat to the closest free trap or to any free
    /// trap.
    /// </summary>
    private float aiGoCloseAvail;
    private float aiGoAvail;
    [HideInInspector]
    public float sound_volume;
    public List<string> boat_prefabs;
    /// <summary>
    /// racePlace[boatIndex] is that boat's place, 0 being first; calcRacePositions rewrites it once
    /// per second during a race.
    /// </summary>
    public int[] racePlace;
    
    /// <summary>
    /// Loads the saved sound level before any sound can play, since Start and the first frames
    /// already call PlaySound.
    /// </summary>
    private void Awake ()
    {
        string value = "0.0";
        DATA.GET ( "sound_level", out value );
        sound_volume = UTILITY.STRING_TO_FLOAT ( value );
    }


    /// <summary>
    /// Coroutine that sets up the level, waits for the boat characters to finish loading, then
    /// starts the countdown.
    /// </summary>
    private IEnumerator Start ()
    {
        Debug.Log ( "GatorHunting Awake" );

        // firstBaitID must be known before the bait selector builds its sprites, because bait
        // choices are read back as sprite id minus this value.
        if ( prefabBaitSprite != null )
            firstBaitID = prefabBaitSprite.GetComponent<tk2dSprite> ().spriteId;

        // Racing and hunting build different level content; both end by spawning the four boats
        // and setting the countdown to 4.
        if ( RACING ) {
            setupRacingLevel ();
        } else {
            setupHuntLevel ();
        }

        // Limits the GUI camera's far clip plane to 20, which covers the GUI elements placed 5 to
        // 10 units in front of it.
        GUI_Camera.far = 20;

        // Reuses a scene object named "sounds" or creates one; PlaySound parents its temporary
        // audio objects under it.
        soundContainer = GameObject.Find ( "sounds" );
        if ( soundContainer == null ) {
            soundContainer = new GameObject ( "sounds" );
            soundContainer.transform.position = Vector3.zero;
        }

        // Fills the six bait slots from the equipped items. The profit and XP totals are zeroed
        // here so the hunt or race results and the level reward add onto a clean start.
        getToolData ();
        PlayerInfo.SwamperExperience = 0;
        PlayerInfo.GatorProfits = 0;
        huntResultCash = new int[4];

        raceOverTimer = raceTimer = 0;
        
        // Blocks the countdown until all character components have loaded; the loading screen
        // stays up until then.
        while ( LOADEDCHARACTERS < 8 )
        {
            yield return null;
        }
        
		if ( LoadingScreen.m != null )
		{
			LoadingScreen.m.LoadingFinished();
		}
   
        // The leaderboard key is the scene name.
        PlayerInfo.leaderBoardKey = Application.loadedLevelName;

        // Races and hunts use different countdown states, which updateRacing and updateHunting
        // each handle.
        if ( RACING ) {
            ChangeGameState ( GameState.race_countDown );
        } else {
            ChangeGameState ( GameState.Countdown );
        }
        sentResults = false;
        
        // Recomputed after loading; spawnBoats has already called it once so the AI boats were set
        // up with the same value.
        getLevelDiff ();
    }
    
    /// <summary>
    /// Turns the level's RequiredLevel into a 0..1 difficulty by dividing by 22 and clamping, e.g.
    /// 11 gives 0.5 and 30 gives 1.36, clamped to 1. Tutorial scenes, an empty scene name and
    /// scenes missing from LevelRequirements keep the previous value, which starts at 0.
    /// </summary>
    private void getLevelDiff ()
    {
        if ( Application.loadedLevelName != string.Empty && !Application.loadedLevelName.StartsWith ( "Tutorial" ) && PlayerInfo.LevelRequirements.ContainsKey ( Application.loadedLevelName ) )
        {
            levelDifficulty = PlayerInfo.LevelRequirements [ Application.loadedLevelName ].RequiredLevel / 22f;
        }
        
        levelDifficulty = Mathf.Clamp01 ( levelDifficulty );
    }

    /// <summary>
    /// The single place m_GameState is written, so a breakpoint or log here sees every state
    /// change.
    /// </summary>
    private void ChangeGameState ( GameState state )
    {
        m_GameState = state;
    }
    
	/// <summary>
	/// Reads bait store entry `bait` (store category 2) into bait slot `baitSlot`. Every value
	/// arrives as a string and is parsed here. Entries without the needed effect group fall back to
	/// the tweak values or to 0. The random rolls happen once, at load, so a slot's stats stay
	/// fixed for the level.
	/// </summary>
	private  void	getBaitStats(int baitSlot , int bait) 
	{
		PlayerInfo.baitSlots[baitSlot].gatorTypeAttract		= getBaitAttractType(bait);
		PlayerInfo.baitSlots[baitSlot].gatorBonusPercent	= getBaitAttractBonus(bait);

		// attractTime
		if ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects.ContainsKey ( "BaseStats" ) ) {
			string actTime = PlayerInfo.StoreItems [ 2 ] [ bait ].effects [ "BaseStats" ] [ "Attract Time" ];
			// "Attract Time" is stored as "min:max"; "20:40" yields a random float between 20 and
			// 40. The string must contain a colon or split[1] is out of range.
			string[] split = actTime.Split ( new char[ 1 ] { ':' } );
			float min = UTILITY.STRING_TO_FLOAT ( split [ 0 ] );
			float max = UTILITY.STRING_TO_FLOAT ( split [ 1 ] );
			float val = UnityEngine.Random.Range ( min, max );
			PlayerInfo.baitSlots[ baitSlot ].attractTime = val;
		} else {
			PlayerInfo.baitSlots[ baitSlot ].attractTime = tweakTrapWaitTime;
		}
		
		
		// escapeTime
		if ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects.ContainsKey ( "BaseStats" ) ) {
			float val = UTILITY.STRING_TO_FLOAT ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects [ "BaseStats" ] [ "Escape Time" ] );
			PlayerInfo.baitSlots [ baitSlot ].escapeTime = val;
        } else {
            PlayerInfo.baitSlots[ baitSlot ].escapeTime = tweakGatorEscapeTime;
        }
        
        
		// failChance
		if ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects.ContainsKey ( "BaseStats" ) ) {
			float val = UTILITY.STRING_TO_FLOAT ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects [ "BaseStats" ] [ "Fail Chance" ] );
			PlayerInfo.baitSlots [ baitSlot ].failChance = val;
        } else {
            // Without base stats the chance of failure is the complement of the catch percent,
            // e.g. 100 - 70 = 30 percent.
            PlayerInfo.baitSlots[ baitSlot ].failChance = 100.0f - tweakCatchPercent;
        }
        
		// damage
		if ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects.ContainsKey ( "Damage" ) ) {
			float min = UTILITY.STRING_TO_FLOAT ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects [ "Damage" ] [ "Min" ] );
			float max = UTILITY.STRING_TO_FLOAT ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects [ "Damage" ] [ "Max" ] );
			PlayerInfo.baitSlots[ baitSlot ].damage = UnityEngine.Random.Range(min, max);
        } else {
            PlayerInfo.baitSlots[ baitSlot ].damage = 0;
        }
        
        // damage reduction
		if ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects.ContainsKey ( "Damage Reduction" ) ) {
			float chance = UTILITY.STRING_TO_FLOAT ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects [ "Damage Reduction" ] [ "Chance" ] );
			PlayerInfo.baitSlots[ baitSlot ].damageReductionPercent = 0;
			// Damage Reduction is all-or-nothing per slot: with Chance 25, one roll in four gives
			// the full Percent and the rest give 0.
			if ( UnityEngine.Random.Range(0.0f, 100.0f) < chance )
			{
				float val = UTILITY.STRING_TO_FLOAT ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects [ "Damage Reduction" ] [ "Percent" ] );
				PlayerInfo.baitSlots[ baitSlot ].damageReductionPercent = val;
			}
        } else {
            PlayerInfo.baitSlots[ baitSlot ].damageReductionPercent = 0;
        }
        
		// slow
		if ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects.ContainsKey ( "Slow" ) ) {
			float chance = UTILITY.STRING_TO_FLOAT ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects [ "Slow" ] [ "Chance" ] );
			PlayerInfo.baitSlots[ baitSlot ].slowPercent = 0;
			// Slow works the same way as Damage Reduction: one roll against Chance decides whether
			// the slot gets the whole Percent or nothing.
			if ( UnityEngine.Random.Range(0.0f, 100.0f) < chance )
			{
				float val = UTILITY.STRING_TO_FLOAT ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects [ "Slow" ] [ "Percent" ] );
				PlayerInfo.baitSlots[ baitSlot ].slowPercent = val;
			}
        } else {
            PlayerInfo.baitSlots[ baitSlot ].slowPercent = 0;
        }
        
	}

    /// <summary>
    /// Returns the gator type a bait attracts, or none when the bait index is out of range, has no
    /// "Attract" effect or names a type not in PlayerInfo.GatorInfo.
    /// </summary>
    private gatorTypes getBaitAttractType ( int bait )
    {
        if ( bait < 0 || bait >= PlayerInfo.StoreItems [ 2 ].Count ) {
            Debug.Log ( " ERROR BAD bait ID = " + bait + "      BAD bait id ERROR!" );
            return gatorTypes.none;
        }
        
        if ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects.ContainsKey ( "Attract" ) ) {
			string gatorType = PlayerInfo.StoreItems [ 2 ] [ bait ].effects [ "Attract" ] [ "GatorType" ];

            // The type is found by position: counting starts at gatorTypes.small and rises by one
            // for each GatorInfo key passed. If "Fast" is the fourth key, the result is small + 3.
            // The GatorInfo enumeration order must therefore line up with the enum values after
            // small.
            int index = ( int )gatorTypes.small;
            bool foundType = false;
            foreach ( KeyValuePair<string, Dictionary<string, string>> item in PlayerInfo.GatorInfo ) {
                if ( item.Key == gatorType ) {
                    foundType = true;
                    break;
                }

                index++;
            }

            if ( foundType ) {
                return ( gatorTypes )( index );
            }
        }
        
        return gatorTypes.none;
    }

    /// <summary>
    /// Returns the "Attract"/"Chance" value as an int. getGatorCatchPercent adds it when a trap's
    /// attract type matches the gator type being rolled. Out-of-range indexes and baits without
    /// "Attract" give 0.
    /// </summary>
    private int getBaitAttractBonus ( int bait )
    {
        if ( bait < 0 || bait >= PlayerInfo.StoreItems [ 2 ].Count ) {
            Debug.Log ( " ERROR BAD bait ID = " + bait + "      BAD bait id ERROR!" );
            return 0;
        }
        
        if ( PlayerInfo.StoreItems [ 2 ] [ bait ].effects.ContainsKey ( "Attract" ) ) {
            return UTILITY.STRING_TO_INT(PlayerInfo.StoreItems[2][bait].effects["Attract"]["Chance"]);
        }

        return 0;
    }

	/// <summary>
	/// Chooses a random pickup prefab from the list for the current mode. The integer Random.Range
	/// excludes its upper bound, so every entry can be chosen; an empty list makes the index out of
	/// range.
	/// </summary>
	public	GameObject	getPickup () 
	{
		if ( !RACING ) {
			int rnd = UnityEngine.Random.Range(0, prefabHuntPickups.Length);
			return prefabHuntPickups[rnd];
		} else {
			int rnd = UnityEngine.Random.Range(0, prefabRacePickups.Length);
			return prefabRacePickups[rnd];
		}
	} 
    
    
    /// <summary>
    /// Rebuilds the six bait slots. Slot 0 starts as the basic chicken bait with a 99999 count,
    /// slots 1 to 5 start empty, and then the equipped list fills slots from the store data.
    /// </summary>
    private void getToolData()
    {
        PlayerInfo.baitSlots[0].num = 99999;
        PlayerInfo.baitSlots[0].ownItemID = string.Empty;
		PlayerInfo.baitSlots [0].storeItemBait = "Chicken Trap";
        PlayerInfo.baitSlots[0].baitID = baitTypes.chicken_basic;
        PlayerInfo.baitSlots [0].gatorTypeAttract = gatorTypes.none;
        PlayerInfo.baitSlots [0].gatorBonusPercent = 0;
		
        for (int i = 1; i < 6; i++)
        {
            PlayerInfo.baitSlots[i].num = 0;
            PlayerInfo.baitSlots[i].ownItemID = string.Empty;
			PlayerInfo.baitSlots [i].storeItemBait = "empty";
            PlayerInfo.baitSlots[i].baitID = baitTypes.none;
            PlayerInfo.baitSlots [i].gatorTypeAttract = gatorTypes.none;
            PlayerInfo.baitSlots [i].gatorBonusPercent = 0;
        }
        
        // Equipped entry 4 of the player data is a string of store indexes, one per slot.
        int [] equippedArr = UTILITY.STRING_TO_INT_ARRAY ( PlayerInfo.PlayerEquippedItems [ 4 ] );
        string storeId;
        string countStr;
        string emptyItems = string.Empty;
        
        for ( int i=0; i<6; i++ )
        {
            if ( i < equippedArr.Length ) {
                // Equipped indexes count from the end of the store list: with 8 bait items,
                // equipped 2 maps to store item 8 - 1 - 2 = 5. An entry of -1 maps to 8, which is
                // out of range, so that slot stays empty.
                int store = PlayerInfo.StoreItems [ 2 ].Count - 1 - equippedArr [ i ];
                if ( store >= PlayerInfo.StoreItems [ 2 ].Count || store < 0 ) {
                    emptyItems += i + " ";
                    continue;
                }
                storeId = PlayerInfo.StoreItems [ 2 ] [ store ].ToolID;
                countStr = PlayerInfo.PlayerOwnedItems [ storeId ];
                PlayerInfo.baitSlots[i].num = UTILITY.STRING_TO_INT(countStr);
                PlayerInfo.baitSlots[i].ownItemID = storeId;
                // baitTypes values are the equipped index plus one, which lines up with the bait
                // sprite ids used in updateChoosingBait. Entry 0 of the equipped list, when valid,
                // replaces the chicken defaults in slot 0.
                PlayerInfo.baitSlots[i].baitID = ( baitTypes )( equippedArr[i] + 1 );
                getBaitStats(i, store);
            }
        }
        if ( emptyItems != string.Empty )
            Debug.Log ( "empty bait SLOTS:" + emptyItems );
	}
	     
	/// <summary>
	/// Does nothing when a boat sinks.
	/// </summary>
	public	void OnBoatSunk( GameObject boat )
	{
	}

	/// <summary>
	/// Pausing or the loading screen stops everything, including the pickup timers, so they do not
	/// run down behind a menu.
	/// </summary>
	private void Update ()
	{
        if( PlayerInfo.PAUSED )
			return;    
            
		if ( LoadingScreen.ENABLED )
			return;
        
        // Touches are read first so tapObj is current for the state logic that runs later in the
        // same frame.
        touchUpdate ();
        
         if ( timerBigShot > 0 ) {
            timerBigShot -= Time.deltaTime;
        }
        
         if ( timerNoReload > 0 ) {
            timerNoReload -= Time.deltaTime;
        }
        
         if ( timerSpeedup > 0 ) {
            timerSpeedup -= Time.deltaTime;
        }
		
        // Screen-edge arrows only exist for hunt gators, so they are only positioned in hunting
        // mode.
        if ( RACING ) {
            updateRacing ();
        } else {
	        updateHunting ();
            positionScreenArrows ();
        }

        if ( pickupTimers.Count > 0 ) {
            updatePickupTimers ();
        }
    }


    /// <summary>
    /// Places the ring of six bait sprites around the tapped trap icon. The icon's world position
    /// is projected through the main camera and back out through the GUI camera, so the ring sits
    /// over the icon on screen.
    /// </summary>
    private void	positionBaitSelector()
    {
		float dist=9;

		// This placement is overwritten a few lines below; the forward assignment keeps the
		// selector facing the GUI camera.
		baitSelector.transform.position = GUI_Camera.transform.position + GUI_Camera.transform.forward * dist;
		baitSelector.transform.forward  = -Vector3.forward;

		// The screen point's z is the icon's depth from the main camera, and the GUI camera then
		// uses that same depth when converting the point back.
		Vector3	pos=Camera.main.WorldToScreenPoint(baitParent.transform.position);
		pos=GUI_Camera.ScreenToWorldPoint(pos);
		baitSelector.transform.position=pos;

		// Sprites start 60 degrees apart, and each angle is stepped before use. With selectZoom 1
		// the first sprite sits at 180 degrees, 2.4 units out, with alpha 0.1. As selectZoom falls
		// to 0 over half a second, the ring rotates 90 degrees, shrinks to 0.4 units and becomes
		// opaque.
		float start=(30 + (selectZoom*90)) * Mathf.Deg2Rad;
		float step=(360/6) * Mathf.Deg2Rad;
        float dis=0.4f + (selectZoom*2);

		Color clr=new Color(1,1,1,0.1f+(0.9f*(1-selectZoom)));

		for(int i=0; i<6; i++) {
			start+=step;

			Vector3 offset=Vector3.zero;
			offset.x=Mathf.Cos(start) * dis;
			offset.y=Mathf.Sin(start) * dis;

			baitSprites[i].transform.localPosition=offset;
			baitSprites [i].GetComponent<tk2dSprite> ().color=clr;

			tk2dTextMesh[] texts=baitSprites[i].GetComponentsInChildren<tk2dTextMesh>();
			for(int l=0; l<texts.Length; l++) {
				string tt=string.Empty;
				if(texts[l].name == "count") {
					int	count=PlayerInfo.baitSlots[i].num;
					// Slot 0 (unlimited chicken bait) and counts over 99 show no number; empty
					// slots keep an empty string.
					if(i==0 || count>99) tt=string.Empty;
					else if(count > 0) tt=count.ToString();
					if(tt != texts[l].text) {
						texts[l].text=tt;
						texts[l].Commit();
					}
					if(count <= 0) {
						// Assumes the sprite has exactly two text meshes: when the count is 0 the
						// other label (the type text) is cleared too, so empty slots show no text.
						texts[1-l].text=string.Empty;
						texts[1-l].Commit();
					}
				}
			}
		}
		
		// selectZoom falls by 2 per second and stops at 0, so the opening animation lasts half a
		// second.
		if ( selectZoom > 0 ) {
			selectZoom -= Time.deltaTime * 2;
			if ( selectZoom < 0 ) {
				selectZoom = 0;
			}
		}
	}

    /// <summary>
    /// For each trap with a screen-edge arrow, points the arrow from the player boat toward the
    /// trap's gator and pins it to the screen border. An arrow whose gator object is gone is
    /// destroyed instead.
    /// </summary>
    private void	positionScreenArrows()
     {
        int i;
        
        for ( i=0; i<trapTriggers.Length; i++ ) {
            if ( traps [ i ].spriteScreenArrow != null ) {
                if ( traps [ i ].mainObj != null ) {
                    tk2dSprite sp = traps[i].spriteScreenArrow.GetComponent<tk2dSprite>();

                    // Only horizontal distance counts; height is zeroed.
                    Vector3 offset = traps [ i ].mainObj.transform.position - playerBoat.gameObject.transform.position;
                    float distFrontOfCam = 10;
                    float distFromCenter = 3f;
                    offset.y = 0;
                    float boatDist = offset.sqrMagnitude;
                    float boatDistVis = 6.5f;
                    // Within 6.5 units the arrow fades out: alpha is clamp01(distance - 5.5), so 6
                    // units gives alpha 0.5 and 5.5 units or closer hides it.
                    if ( boatDist < boatDistVis * boatDistVis ) {
                        float facdBoat = Mathf.Clamp01 ( offset.magnitude - ( boatDistVis - 1 ) );
                        if ( facdBoat <= 0 ) {
                            traps [ i ].spriteScreenArrow.renderer.enabled = false;
                        } else {
                            sp.color = new Color ( 1, 1, 1, facdBoat );
                            traps [ i ].spriteScreenArrow.renderer.enabled = true;
                        }
                    } else {
                        sp.color = Color.white;
                    }

                    offset = offset.normalized;

					// The ground direction is rotated by -45 degrees so world x/z lines up with
					// the diagonal camera's screen right and up before being placed around the GUI
					// camera.
					float ang = -45 * Mathf.Deg2Rad;

                    Vector3 vect = Vector3.zero;
                    float sn = Mathf.Sin(ang);
                    float cs = Mathf.Cos(ang);
                    vect.x = offset.x * sn + offset.z * cs;
                    vect.z = offset.x * cs + offset.z * -sn;
                    
                    Vector3 pos = Vector3.zero;
                    pos += GUI_Camera.transform.forward * distFrontOfCam;
                    pos += -GUI_Camera.transform.right * vect.x * distFromCenter;
                    pos += GUI_Camera.transform.up * vect.z * distFromCenter;            

                    traps [ i ].spriteScreenArrow.transform.position = pos + GUI_Camera.transform.position;

                    // The signed angle between the direction and world forward comes from
                    // Vector3.Angle with the sign of the cross product's y. The sprite is turned
                    // by 135 degrees minus that angle around the GUI camera's view axis.
                    float degrees = Vector3.Angle ( offset, Vector3.forward );
                    degrees *= Mathf.Sign ( Vector3.Cross ( offset, Vector3.forward ).y );
                    degrees = (180-45) - degrees;
                    traps [ i ].spriteScreenArrow.transform.rotation = Quaternion.Euler ( 0, 0, -degrees );

                    //clamp to screen edge
                    float edge = Screen.width / 50.0f;
                    // Screen corner minus a margin of 1/50 of the screen width, converted to a
                    // GUI-camera-relative offset at the arrow's depth.
                    Vector3 screenEdge = new Vector3 ( Screen.width - edge, Screen.height - edge, distFrontOfCam );
                    screenEdge = GUI_Camera.ScreenToWorldPoint ( screenEdge );
                    screenEdge -= GUI_Camera.transform.position;

                    // Slides the point along its own direction until x reaches the edge. With pos
                    // (1, 0.5) and edge (4, 3) it becomes (4, 2). A point with x exactly 0 is
                    // instead sent straight to the top or bottom edge.
                    if ( pos.x == 0 ) {
                        pos.y = screenEdge.y * Mathf.Sign ( pos.y );
                    } else {
                        float ratio2 = Mathf.Abs ( pos.y / pos.x );
                        pos.y = screenEdge.x * ratio2 * Mathf.Sign ( pos.y );
                        pos.x = screenEdge.x * Mathf.Sign ( pos.x );
                    }

                    // If the x-scaled point overshoots vertically, it is rescaled so y touches the
                    // edge. With pos (4, 8) and edge (4, 3) the ratio is 0.5, giving (1.5, 3).
                    if ( Mathf.Abs ( pos.y ) > Mathf.Abs ( screenEdge.y ) ) {
                        if ( pos.y == 0 ) {
                            pos.x = screenEdge.x * Mathf.Sign ( pos.x );
                        } else {
                            float ratio = Mathf.Abs ( pos.x / pos.y );
                            pos.x = screenEdge.y * ratio * Mathf.Sign ( pos.x );
                            pos.y = screenEdge.y * Mathf.Sign ( pos.y );
                        }
                    }

                    traps [ i ].spriteScreenArrow.transform.position = pos + GUI_Camera.transform.position;

                    // The arrow switches to the greened sprite once the gator's escape timer drops
                    // below 20 seconds, and it is not switched back.
                    if ( traps[ i ].timer < 20 )
                    {
						sp.spriteId = spriteGreenArrowID + 1; // +1=greened 
                    }

                } else {
                    // The gator object is gone, so its edge arrow is removed; the trap field still
                    // refers to the destroyed object, and later null checks see it as null.
                    Destroy ( traps [ i ].spriteScreenArrow );
                }
            }
        }
    }

    /// <summary>
    /// Runs every frame in ChoosingBait. The first call builds the selector and returns. Later
    /// calls reposition it, close it if the boat has left every trap, and turn a tap on a bait
    /// sprite into a choice via exitSelector.
    /// </summary>
    private void	updateChoosingBait()
    {
		if(baitSelector == null) {
			selectZoom=1;
			// Without the tapped icon there is nothing to anchor the ring to, so the selection is
			// cancelled.
			if(baitParent == null) {
				Debug.Log("Error baitParent is null");
				exitSelector(-1,-1);
				return;
			}
	        
			Debug.Log("Creating bait selector");
			baitSelector=new GameObject();
			baitSelector.name="baitSelector";
		
			baitSprites=new GameObject[6];
			baitSpriteTypes=new int[6];

			for(int i=0; i<6; i++) {
				
				baitSprites[i]=(GameObject)Instantiate(prefabBaitSprite);
				baitSprites[i].transform.parent=baitSelector.transform;
				baitSprites[i].transform.forward=-GUI_Camera.transform.forward;
				// Bait shown per slot: the slot's bait type, 0 when its count has run out, and
				// always bait 1 for slot 0.
				int actBait=(int)PlayerInfo.baitSlots[i].baitID;
				if(PlayerInfo.baitSlots[i].num <= 0)  actBait=0;
				if(i == 0)  actBait=1;
				
                tk2dTextMesh[] texts = baitSprites[i].GetComponentsInChildren<tk2dTextMesh>();
                for ( int l = 0; l < texts.Length; l++ ) {
                    string tt = string.Empty;
                    if ( texts[l].name == "type" ) {
                        gatorTypes bt = PlayerInfo.baitSlots [ i ].gatorTypeAttract;
                        string[] strs = {"BASIC","SMALL","NORMAL","SNEAKY","FAST","GIANT","THRASHER","AGGRO"};
                        if ( i == 0 )
                            bt = gatorTypes.none;
                        // The label is picked by using the gator type's integer value as an index
                        // into the eight names; slot 0 is forced to gatorTypes.none.
                        tt = strs [ ( int )bt ];  
                        if ( tt != texts [ l].text ) {
                            texts [ l ].text = tt;
                            texts [ l ].Commit ();
                        }
                    }
                }
				
				// The sprite id encodes the bait, so a tap can be decoded later from the sprite
				// alone; bait 0 is the empty-slot image.
				baitSprites[i].GetComponent<tk2dSprite>().spriteId=firstBaitID + actBait;
				baitSpriteTypes[i]=actBait;
			}
			positionBaitSelector();
			return;
		} else {
			positionBaitSelector();
            if (boatCloseAnyTrap == false)
            {
                exitSelector(-1,-1);
                return;
            }
		}
		
		if(tapObj != null) {
            tk2dSprite taped = tapObj.GetComponent<tk2dSprite>();
            if ( taped == null ) {
                exitSelector ( -1, -1 );
                return;
            }
			
			int invSlot=-1;
			for(int i=0; i<6; i++) {
				if(baitSprites[i] == tapObj) {
					invSlot=i;
				}
			}
			
            // Bait 0 (an empty slot) and taps on anything that is not one of the six ring sprites
            // cancel the selection instead of choosing.
            int chosedBait = taped.spriteId - firstBaitID;
			Debug.Log("bait select obj:" + tapObj.name + "  chosed" + chosedBait + "  slot:" + invSlot);
            if ( chosedBait <= 0 || invSlot < 0 ) {
                exitSelector ( -1, -1 );
            } else {
                exitSelector ( chosedBait, invSlot );
                // The placing sound plays twice, once positioned at the tapped sprite with
                // priority 200 and once through the non-positional overload.
                AudioClip sound = sound_placeTrap [ UnityEngine.Random.Range ( 0, sound_placeTrap.Length ) ];
                Debug.Log ( "play place bait sound : " + sound.name );
                PlaySound ( sound, tapObj.transform.position, 1f, 1f, false, null, 200 );
                PlaySound ( sound, 1f );
            }
		}

	}
	
	/// <summary>
	/// Closes the bait selector and applies the choice to trap chooseTrapID. A chosen bait puts the
	/// trap in icon_green_selected, which the next updateTraps pass turns into an armed player
	/// trap. A cancel (-1) returns it to the yellow icon. A used slot loses one bait, and the
	/// counts are saved.
	/// </summary>
	private void	exitSelector(int chosenBait,int invSlot)
	{
		if(chosenBait >0 && invSlot >=0) {
			PlaySound(sound_menuClank, Camera.mainCamera.transform.position, 1, 1, false, null, 10);
		}
		
		for(int i=0; i<baitSprites.Length; i++) {
			Destroy(baitSprites[i]);
			baitSprites[i]=null;
		}
		
		if(baitSelector != null) {
			Destroy(baitSelector);
			baitSelector=null;
		}
        
        // Returning to Hunting makes the next updateHunting frame run updateTraps in interactive
        // mode, which arms the selected trap using baitSelected and baitSlotSelected set below.
        ChangeGameState ( GameState.Hunting );
        Debug.Log("enter Hunting state");
        
		// Only non-basic bait (not bait 1) copies the slot's attract type and bonus onto the trap;
		// basic bait leaves whatever values the trap already had.
		if(chosenBait >= 0) {
			baitSelected=chosenBait;
            traps[chooseTrapID].trapState = trapStatesEnum.icon_green_selected;
            traps[chooseTrapID].ownerID = 0;
            if(baitSelected != 1) {
                traps[chooseTrapID].attractGatorType = PlayerInfo.baitSlots[invSlot].gatorTypeAttract;
                traps[chooseTrapID].attractBonusPercent = PlayerInfo.baitSlots[invSlot].gatorBonusPercent;
            }
		} else {
            traps [ chooseTrapID ].trapState = trapStatesEnum.icon_yellow;
            tk2dSprite sp = traps[chooseTrapID].spriteMain.GetComponent<tk2dSprite>();
            sp.spriteId=sprIDyellow;
        }
		// Example: a slot holding 3 drops to 2 and "id:2" is written back into the saved
		// owned-items string.
		if(invSlot >= 0) {
			baitSlotSelected=invSlot;
			PlayerInfo.baitSlots[invSlot].num--;
			if(PlayerInfo.baitSlots[invSlot].num <=0) {
				PlayerInfo.baitSlots[invSlot].num=0;
				// An exhausted slot is marked -1 in the equipped list, which getToolData maps to
				// an out-of-range store index and leaves empty on the next load.
				int[] got=UTILITY.STRING_TO_INT_ARRAY(PlayerInfo.PlayerEquippedItems[4]);
				got[invSlot]=-1;
				Debug.Log(UTILITY.INT_ARRAY_TO_STRING(got));
				PlayerInfo.PlayerEquippedItems[4]=UTILITY.INT_ARRAY_TO_STRING(got);
				DATA.SET("PlayerEquippedItems",UTILITY.STRING_ARRAY_TO_STRING(PlayerInfo.PlayerEquippedItems.ToArray()));
			}
			string count=PlayerInfo.baitSlots[invSlot].num.ToString();
			string id=PlayerInfo.baitSlots[invSlot].ownItemID;
			// Slots without an owned-item id, such as the default chicken slot, are not saved. The
			// whole owned-items map is re-serialised as "key:value|" pairs.
			if(id.Length > 0) {
				PlayerInfo.PlayerOwnedItems[id]=count;
				string DATAval=string.Empty;
				foreach(KeyValuePair<string, string> item in PlayerInfo.PlayerOwnedItems) {
					DATAval+=item.Key + ":" + item.Value + "|";
				}
				DATA.SET("PlayerOwnedItems",DATAval);
			 }
		}
	}

	/// <summary>
	/// State machine for race levels: countdown ticks, elapsed-time updates while racing, and
	/// results plus a delayed scene change after the player finishes.
	/// </summary>
	private void 	updateRacing() 
	{
	
		switch(m_GameState)
        {
		case GameState.Countdown:
		case GameState.race_countDown:
			// raceTimer starts at 1 and raceTimerInt at 4. Each time raceTimer crosses 0 it gains
			// a second and raceTimerInt drops, so "ready" sounds play at 3, 2 and 1 and the start
			// sound plays about 4 seconds in.
			raceTimer-=Time.deltaTime;
			if (raceTimer<=0)
			{
				raceTimer++;
				raceTimerInt--;
				if (raceTimerInt==0)
				{
					PlaySound(sound_raceStart, Camera.mainCamera.transform.position, 1,0.6f, false, null, 1);
					// At the start, the four boats get their engines turned on and the state moves
					// to race_racing (or to Hunting if this runs outside a race).
					raceTimer=1;
					raceTimerInt=0;
					boats[0].engineOn=true;
					boats[1].engineOn=true;
					boats[2].engineOn=true;
					boats[3].engineOn=true;
                    Debug.Log("COUNTDOWN.... " + raceTimerInt);
					
					if(RACING)
						ChangeGameState(GameState.race_racing);
					else 
						ChangeGameState(GameState.Hunting);
				}
				else
				{
					PlaySound(sound_raceReady, Camera.mainCamera.transform.position, 1, 0.6f, false, null, 1);
				}
			}
			
			break;
			
		case GameState.race_racing:
           incrementRaceTime();
 
			break;
			
		case GameState.race_over:
            incrementRaceTime();
        
			// results data
			if ( !sentResults ) {
				sentResults=true;
				
				PlayerInfo.Level_Type=LevelType.Racing;
				PlayerInfo.BestTime=formatTime(finishTime);
                Debug.Log("GAME OVER Set RACE  Result values!!!!!");
				PlayerInfo.CurrentPlayLevel=Application.loadedLevelName;
				PlayerInfo.GatorProfits=huntResultCash[0];
				PlayerInfo.SwamperExperience=huntResultXP;
				if(GameCenterBinding.isPlayerAuthenticated())
				{
					// The leaderboard gets the finish time in hundredths of a second, e.g. 83.456
					// s becomes 8345. Apostrophes are stripped from the level name to form the
					// board id.
					long score=(long)(finishTime * 100);
					Debug.Log("Sending race time to Leaderboard :" + score + "  " + PlayerInfo.CurrentPlayLevel);
					string leaderboard = PlayerInfo.CurrentPlayLevel.Replace("'", string.Empty);
					GameCenterBinding.reportScore(score, leaderboard);
				} else {
					Debug.Log("NOT Sending race time to Leaderboard, player not authenticated");
				}

				levelReward();
			}
			
			// Results stay on screen for 5 seconds. Switching to the nothing state stops this case
			// from requesting the scene load again.
			raceOverTimer+=Time.deltaTime;
			if(raceOverTimer > 5)
			{
				ChangeGameState(GameState.nothing);
			  	LoadingScreen.m.LoadingBegins("ConfigureCharacter_Results",true);
			}
			
			break;
		}
	}
    
    /// <summary>
    /// Adds frame time to the race clock. Once per second it rebuilds the clock text and, while
    /// racing, recomputes places.
    /// </summary>
    private void incrementRaceTime()
    {
        raceTimer += Time.deltaTime;
        oneSecond -= Time.deltaTime;
        // Adding 1 rather than resetting keeps the leftover fraction, so the one-second updates do
        // not drift.
        if ( oneSecond <= 0 ) {
            oneSecond++;
           raceTimerInt = ( int )raceTimer;
           int min = raceTimerInt / 60;
           int sec = raceTimerInt - ( min * 60 );
           // Formats as m:ss, e.g. 125 seconds gives "2:05".
           string tex = min.ToString ( "0" ) + ":" + sec.ToString ( "00" );
           if ( playerBoat != null ) {
               playerBoat.guicontrols_dualstick.SetTimeText ( tex );
           }
           
           if ( m_GameState == GameState.race_racing ) {
             calcRacePositions ();
          }
        }
    }
    
    private string GetFeetInches(float feetValue)
    {
        // Truncates both parts: 6.75 feet gives 6 feet and 9 inches, "6FT. 9IN.".
        int feet = (int)feetValue;
        float remainder = 12.0f * (feetValue - feet);
        int inches = (int)(remainder);
        
        return feet.ToString() + "FT. " + inches.ToString() + "IN.";
    }
    
    /// <summary>
    /// True when no trap is still in the player's armed-trap or live-gator state; AI traps are
    /// ignored and an empty trap list gives true.
    /// </summary>
    private bool getAllFinished()
    {
       bool allfinished = true;
            for (int i=0;i<trapTriggers.Length; i++)
            {
                if (traps[i].trapState == trapStatesEnum.myGator)
                {
                    allfinished =false;
                }
                if ( traps[ i ].trapState == trapStatesEnum.myTrap) {
                    allfinished = false;
                }
            }
       return allfinished; 
    }


	/// <summary>
	/// State machine for hunt levels: the countdown, the timed hunt with its end sequence, and the
	/// bait-choice state.
	/// </summary>
	private void 	updateHunting() 
	{
		switch(m_GameState)
		{
		case GameState.Countdown:
			raceTimer-=Time.deltaTime;
			if (raceTimer<=0)
			{
				raceTimer++;
				raceTimerInt--;
				if (raceTimerInt==0)
				{
					PlaySound(sound_raceStart, Camera.mainCamera.transform.position, 1,0.6f, false, null, 1);
					raceTimer=1;
					raceTimerInt=0;
					boats[0].engineOn=true;
					boats[1].engineOn=true;
					boats[2].engineOn=true;
					boats[3].engineOn=true;
                    Debug.Log("COUNTDOWN.... " + raceTimerInt);
                    if ( RACING ) {
						ChangeGameState(GameState.race_racing);
					} else {
                        ChangeGameState(GameState.Hunting);
                    }
				}
				else
				{
					PlaySound(sound_raceReady, Camera.mainCamera.transform.position, 1, 0.6f, false, null, 1);
				}
			}
			
			break;
		case GameState.Hunting:
            // The end sequence starts once the clock is at or below 0. It waits there with the
            // clock pinned at -1 until every player trap and gator is resolved or the boat is
            // destroyed. HuntOver then runs, results are written once, and about 3 seconds later
            // the clock passes -4 and the results scene loads.
            bool allfinished=false;
            
			updateHuntTime();
            
            if (currHuntTime <= 0)
            {
               allfinished =getAllFinished();
              
                if ( allfinished || playerBoat.boatHealth <= 0 ) {
                    // Only the first frame of the end sequence has the clock at -1, so the
                    // hunt-over text and engine shutdown are triggered there.
                    if ( currHuntTime >= -1 ) {
                      HuntOver ();
                    }
                    
                    currHuntTime -= Time.deltaTime;
                    
                    // results data
                    if ( !sentResults ) {
                        sentResults = true;
                        // The level type is chosen by scene name: names starting with "Hunt" count
                        // as hunts; the three listed scene names count as tutorials; names
                        // starting with "Race" count as races with a fixed BestTime text.
                        if ( Application.loadedLevelName.StartsWith ( "Hunt" ) ) {
                            PlayerInfo.Level_Type = LevelType.GatorHunting;
                            PlayerInfo.BiggestGatorLength = GetFeetInches ( huntResultLongest );
                            PlayerInfo.BiggestGatorWeight = huntResultHeaviest.ToString ( ) + "lbs";
                        }
                        if(Application.loadedLevelName == "GatorHunting"
                           || Application.loadedLevelName == "Racing"
                           || Application.loadedLevelName == "Tutorial_Hunt_SwampersTest") {
                            PlayerInfo.Level_Type=LevelType.Tutorial;
                            PlayerInfo.BiggestGatorLength = GetFeetInches ( huntResultLongest );
                            PlayerInfo.BiggestGatorWeight = huntResultHeaviest.ToString ( ) + "lbs";
                        } else if(Application.loadedLevelName.StartsWith("Race")) {
                            PlayerInfo.Level_Type=LevelType.Racing;
                            PlayerInfo.BestTime="testtime";
                        }
                        Debug.Log("GAME OVER Set Hunt Result values!!!!!");
                        PlayerInfo.CurrentPlayLevel=Application.loadedLevelName;
                        // Added rather than assigned, because pickups may already have added cash
                        // and XP during the level; levelReward then adds the place reward before
                        // the total is sent to the leaderboard.
                        PlayerInfo.GatorProfits+=huntResultCash[0];
                        PlayerInfo.SwamperExperience+=huntResultXP;
                        
                        levelReward();

                        if ( GameCenterBinding.isPlayerAuthenticated ( ) ) {
                            long score = PlayerInfo.GatorProfits;
                            Debug.Log ( "Sending hunt winnings to Leaderboard :" + score + "  " + PlayerInfo.CurrentPlayLevel );
                            string leaderboard = PlayerInfo.CurrentPlayLevel.Replace ( "'", string.Empty );
                            GameCenterBinding.reportScore ( score, leaderboard );
                        } else {
                            Debug.Log ( "NOT Sending score to Leaderboard, player not authenticated" );
                        }

                    }

                }
                
                if ( currHuntTime < -4 ) {
                    if ( allfinished || playerBoat.boatHealth <= 0 ) {
                        // Moves m_GameState to the enum value that follows Hunting, so this case
                        // stops running and the scene load is requested once.
                        ChangeGameState ( ( GameState )( ( int )( m_GameState ) +1 ) );
                        LoadingScreen.m.LoadingBegins ( "ConfigureCharacter_Results", true );
                    }
                }
            }
            
            // Truncated seconds, updated only when the second changes and not below 0; 95.3
            // seconds shows "1:35".
            int secs=(int)currHuntTime;
            if ( oldSecs != secs && secs >= 0 ) {
                int minutes = secs / 60;
                secs -= minutes * 60;
                string tex = minutes.ToString ( "0" ) + ":" + secs.ToString ( "00" );
                if ( playerBoat != null ) {
                    playerBoat.guicontrols_dualstick.SetTimeText ( tex );
                }
            }
            oldSecs = secs;
            updateTraps ( true );
            
			break;
            
        // While the player picks bait, the hunt clock keeps running and traps keep ticking. Icon
        // changes and taps on traps are disabled because updateTraps runs non-interactive.
        case GameState.ChoosingBait:
            updateHuntTime();
			updateTraps ( false );
            updateChoosingBait();
            break;

		case GameState.loading:
		case GameState.Finished:
        default:
			break;
		}
	}

    /// <summary>
    /// Counts the hunt clock down. The frame it crosses zero it is pinned at -1 (updateHunting
    /// waits at that value), and the end-of-time sound plays.
    /// </summary>
    private void updateHuntTime()
    {
        if ( currHuntTime > 0 ) {
            currHuntTime -= Time.deltaTime;
            if ( currHuntTime < 0 ) {
                currHuntTime=-1;
                bool allfinished = getAllFinished ();
                if(allfinished == false && playerBoat.boatHealth > 0)
                {
                    // If the player still has armed traps or live gators and a working boat, the
                    // remaining wait on each armed player trap is cut to a quarter (20 seconds
                    // becomes 5), so the end sequence does not stall long.
                    for ( int i = 0; i < trapTriggers.Length; i++ ) {
                        if(traps[i].trapState == trapStatesEnum.myTrap) {
                            traps[i].timer *= 0.25f;
                        }
                    }
                    ShowSlideUpText("TIME UP! COLLECT GATORS!");
                }
                PlaySound ( sound_raceEnd, 1f );
            }
        }
    }
    
    // time up, job done, hunt is over/loss
    private void levelReward()
    {
        // default reward
        int reward = 50;
        // Together with the 50 cash above, these are the default reward for a place outside 0-3 or
        // a level missing from LevelRequirements.
        int xp = 100;
        // MyPlace is 0 for first; OnCheckPoint sets it for races.
        int place = PlayerInfo.MyPlace;
    
        string levelName = Application.loadedLevelName;
        // Race and hunt levels read the same per-place fields, so the reward depends only on the
        // level and the player's place.
        if ( PlayerInfo.LevelRequirements != null && PlayerInfo.LevelRequirements.ContainsKey ( levelName ) ) {
            if ( RACING ) {
                switch ( place ) {
                    case 0:
                        reward = PlayerInfo.LevelRequirements [ levelName ].SwampBucks_place_1;
                        xp = PlayerInfo.LevelRequirements [ levelName ].EXP_place_1;
                        break;
                        
                    case 1:
                        reward = PlayerInfo.LevelRequirements [ levelName ].SwampBucks_place_2;
                        xp = PlayerInfo.LevelRequirements [ levelName ].EXP_place_2;
                        break;
                        
                    case 2:
                        reward = PlayerInfo.LevelRequirements [ levelName ].SwampBucks_place_3;
                        xp = PlayerInfo.LevelRequirements [ levelName ].EXP_place_3;
                        break;
                        
                    case 3:
                        reward = PlayerInfo.LevelRequirements [ levelName ].SwampBucks_place_4;
                        xp = PlayerInfo.LevelRequirements [ levelName ].EXP_place_4;
                        break;
                }
            } else {
                switch ( place ) {
                    case 0:
                        reward = PlayerInfo.LevelRequirements [ levelName ].SwampBucks_place_1;
                        xp = PlayerInfo.LevelRequirements [ levelName ].EXP_place_1;
                        break;
                        
                    case 1:
                        reward = PlayerInfo.LevelRequirements [ levelName ].SwampBucks_place_2;
                        xp = PlayerInfo.LevelRequirements [ levelName ].EXP_place_2;
                        break;
                        
                    case 2:
                        reward = PlayerInfo.LevelRequirements [ levelName ].SwampBucks_place_3;
                        xp = PlayerInfo.LevelRequirements [ levelName ].EXP_place_3;
                        break;
                        
                    case 3:
                        reward = PlayerInfo.LevelRequirements [ levelName ].SwampBucks_place_4;
                        xp = PlayerInfo.LevelRequirements [ levelName ].EXP_place_4;
                        break;
                }
            }
        } else {
            Debug.Log ( "ERROR missing PlayerInfo.LevelRequirements or key" );
        }
        
        // Added onto totals that already hold the level's earnings; callers guard with sentResults
        // so this runs once per level.
        PlayerInfo.GatorProfits += reward;
        PlayerInfo.SwamperExperience += xp;
    }
    
    /// <summary>
    /// Catch percent for one gator type at trap trapIX. The base comes from the trigger's
    /// GizmoDisplay percentages, falling back to tweakCatchPercent when there is no GizmoDisplay or
    /// the type is not listed.
    /// </summary>
    private float getGatorCatchPercent ( baitTypes bType, gatorTypes gType, int trapIX, int bSlot )
    {
        float catchPercent = 30;
        // Without a GizmoDisplay the attract bonus is not applied either.
        GizmoDisplay giz=trapTriggers [ trapIX ].GetComponent<GizmoDisplay>();
        if ( giz == null ) {
            return tweakCatchPercent;
        }
        
        switch ( gType ) {
            case gatorTypes.normal:
                catchPercent = giz.percentGatorNormal;
                break;
                
            case gatorTypes.small:
                catchPercent = giz.percentGatorSmall;
                break;
                
            case gatorTypes.sneaky:
                catchPercent = giz.percentGatorSneaky;
                break;
                
            case gatorTypes.fast:
                catchPercent = giz.percentGatorFast;
                break;
                
            case gatorTypes.giant:
                catchPercent = giz.percentGatorGiant;
                break;
                
            case gatorTypes.thrasher:
                catchPercent = giz.percentGatorThrasher;
                break;
                
            case gatorTypes.aggressive:
                catchPercent = giz.percentGatorAgressive;
                break;
                
            default:
                catchPercent = tweakCatchPercent;
                break;
        }
        
        // A matching attract type adds its bonus, e.g. 20 + 15 = 35. A base of 0 stays 0, so bait
        // cannot bring a type to a spot that excludes it.
        if(gType == traps[trapIX].attractGatorType && catchPercent != 0) {
            catchPercent += traps[trapIX].attractBonusPercent;
        }

        return catchPercent;
    }
    
    /// <summary>
    /// Runs the per-trap state machine each frame. The interactive flag enables the icon color
    /// changes and taps that need the Hunting state.
    /// </summary>
    private void updateTraps(bool interactive)
    {        
        boatCloseAnyTrap = false;        
        float distTrapClosest = 100000;
        
        // for all traps, handle states
        for ( int i = 0; i < trapTriggers.Length; i++ ) {
           // Squared horizontal distance from the player boat, compared against 3*3 to avoid a
           // square root: the boat counts as near within 3 units.
           Vector3 offset = playerBoat.transform.position - trapTriggers[i].transform.position;
            offset.y = 0;
            float dist = offset.sqrMagnitude;
            bool isBoatNear = false;
            if ( dist < (3*3) ) {
                isBoatNear = boatCloseAnyTrap = true;
            }
            if ( dist < distTrapClosest ) {
                distTrapClosest = dist;
            }
            
            bool userTap = false;
            // A trap counts as tapped only when the touch that began this frame hit its main icon.
            if ( tapObj != null && tapObj == traps [ i ].spriteMain ) {
                userTap = true;
            }
            
            trapStatesEnum state = traps [ i ].trapState;
            switch ( state ) {
                case trapStatesEnum.free: // shouldnt ever be set, this mode is if we let player place traps without selections
                    break;
                
                case trapStatesEnum.icon_yellow:
                    // A yellow trap turns green when the boat comes near, hiding its bouncing
                    // arrow; tapping a yellow trap only gives a click sound.
                    if ( interactive ) {
                        if ( isBoatNear ) {
                            // switch to greenin'
                            tk2dSprite sp = traps[i].spriteMain.GetComponent<tk2dSprite>();
                            sp.spriteId = sprIDgreen;
                            traps [ i ].trapState = trapStatesEnum.icon_green;
                            traps [ i ].spriteArrow.renderer.enabled = false;
                        }

                        if ( userTap ) {
                            PlaySound ( sound_menuClank, Camera.mainCamera.transform.position, 1, 1, false, null, 1 );
                        }
                    }
                    break;

                case trapStatesEnum.icon_green:
                    if ( interactive ) {
                        // A green trap turns yellow again when the boat moves away. Tapping it
                        // opens the bait selector.
                        if ( !isBoatNear ) {
                            // switch to yellow
                            tk2dSprite sp = traps[i].spriteMain.GetComponent<tk2dSprite>();
                            sp.spriteId = sprIDyellow;
                            traps [ i ].trapState = trapStatesEnum.icon_yellow;
                            traps [ i ].spriteArrow.renderer.enabled = true;
                        }

                        if ( userTap ) {
                            PlaySound ( sound_menuClick, Camera.mainCamera.transform.position, 1, 1, false, null, 1 );
                            ChangeGameState ( GameState.ChoosingBait );
                            baitParent = tapObj;
                            chooseTrapID = i;
                            Debug.Log ( "enter bait select state" );
                            // Returning here skips the remaining traps for this frame; they are
                            // processed next frame.
                            return; // was break, but since we change state this frame lets just go back now
                        }
                    }
                    break;
                    
                case trapStatesEnum.icon_green_selected:
                    // Arms the trap the frame after a bait choice, or after BaitNearFreeTrap
                    // claimed it for an AI boat. The icons are hidden and a trap model is placed
                    // 0.1 below the water surface at the trigger.
                    int ownID = 0; // player boat
                    traps [ i ].ownerID = ownID;
                    
                    traps [ i ].trapState = trapStatesEnum.myTrap;                      
                     traps[i].spriteArrow.renderer.enabled = false;
                     traps[i].spriteMain.renderer.enabled = false;
                     Vector3 pos = trapTriggers[i].transform.position;
                     pos.y = WaterObject.transform.position.y - 0.1f;
                    traps[i].mainObj = (GameObject)Instantiate(prefabTrapModel, pos, trapTriggers[i].transform.rotation);
                    
                    if ( userTap ) {
                        PlaySound ( sound_menuClick, Camera.mainCamera.transform.position, 1, 1, false, null, 1 );
                        Debug.Log("placing player trap");
                    }
            
                    // An AI claim overrides the player defaults: owner becomes that boat, the trap
                    // becomes aiTrap, and bait slot 0's stats are used. aiTapped is consumed so it
                    // affects only one trap.
                    if ( aiTapped > 0 ) {
                        traps [ i ].ownerID = aiTapped;
                        traps [ i ].trapState = trapStatesEnum.aiTrap;
                        baitSlotSelected=0;
                        aiTapped = -1;
                    }
                    // The wait comes from the slot's attractTime when positive, otherwise
                    // tweakTrapWaitTime. It is then scaled by a random 0.8 to 1.2, so 30 seconds
                    // becomes 24 to 36.
                    int bSlot = baitSlotSelected;
                    traps [ i ].timer = tweakTrapWaitTime;
                    if ( PlayerInfo.baitSlots [ bSlot ].attractTime > 0 ) {
                        traps [ i ].timer = PlayerInfo.baitSlots [ bSlot ].attractTime;
                    }
                    
                     traps [ i ].timer *= UnityEngine.Random.Range(0.8f,1.2f);
                    traps[i].baitType = (baitTypes)baitSelected;
                    traps[i].baitSlot = baitSlotSelected;
                    
                    WaterObject.GetComponent<MeshWave>().fxRippleSmall(pos);
                    break;
                //-----------------------------------------------------------------
                case trapStatesEnum.icon_red:
                    // Cooldown: once the timer runs out, the trap returns to a visible yellow icon
                    // that can be baited again.
                    traps[i].timer-=Time.deltaTime;
                    if (traps[i].timer<=0)
                    {
                        traps[i].spriteArrow.renderer.enabled=true;
                        traps[i].spriteMain.renderer.enabled = true;
                        tk2dSprite sp=traps[i].spriteMain.GetComponent<tk2dSprite>();
                        sp.spriteId=sprIDyellow;
                        traps[i].trapState=trapStatesEnum.icon_yellow;
                    }
                    break;
                    
             
                case trapStatesEnum.myTrap:
                case trapStatesEnum.aiTrap:
                    // A small ripple is made at the trap model each time the timer passes a whole
                    // second.
                    float oldTime = traps[i].timer;
                
                     traps[i].timer-=Time.deltaTime;
                     if ( ( int )( oldTime ) != ( int )( traps[i].timer ) ) {
                        WaterObject.GetComponent<MeshWave>().fxRippleSmall(traps[i].mainObj.transform.position);
                     }
                     if (traps[i].timer<=0)
                     {
                        int baitSlot = traps[i].baitSlot;
                
                        GameObject gatorPrefab=prefabGators[0]; 
                        bool got=false;
                        // The failure chance is the slot's failChance as a fraction (30 becomes
                        // 0.3), with 0.25 when the slot value is not positive; tutorial scenes
                        // never fail.
                        float failure=0.25f;
                        if ( PlayerInfo.baitSlots [ baitSlot ].failChance > 0 ) {
                            failure = PlayerInfo.baitSlots [ baitSlot ].failChance * 0.01f;
                        }
                        if(Application.loadedLevelName.StartsWith("Tutorial")) {
                            failure=0;
                        }
                        
                        if ( UnityEngine.Random.value >= failure ) {
                            for ( gatorTypes e = gatorTypes.small; e < gatorTypes.lastGatorType; e+= 1 ) {
                                // Types are tried in enum order from small upward, each with a
                                // 0-99 roll against its catch percent, and the first hit wins. A
                                // 70 percent type therefore succeeds on 71 of 100 rolls, and later
                                // types only get a chance when earlier ones miss.
                                int sub = UnityEngine.Random.Range ( 0, 100 );
                                if ( sub <= getGatorCatchPercent ( traps [ i ].baitType, e, i, baitSlot ) ) {
                                    gatorPrefab = prefabGators [ ( ( int )e-1 ) ];
                                    traps [ i ].gatorType = e;
                                    got = true;
                                    // Jumping the loop variable to the end stops the loop after
                                    // the first caught type.
                                    e=gatorTypes.lastGatorType;//break;
                                }
                            }
                            // A successful trap with no type roll hit still yields a gator: the
                            // first prefab, typed as normal.
                            if ( got == false ) {
                                gatorPrefab = prefabGators [ 0 ];  //basic gator
                                    traps [ i ].gatorType = gatorTypes.normal;
                                got= true;
                            }
                        }
                        // got a gator, handle it
                        if(got == true) {
                            // The trap model is replaced by the gator, and the trap timer becomes
                            // the time left before the gator escapes.
                            Destroy(traps[i].mainObj);
							if ( prefabTextTrapSprung != null && state == trapStatesEnum.myTrap ) {
								ShowSlideUpText("TRAP SPRUNG!"); 
							}
                            spawnGator(i,gatorPrefab);
                            traps[i].timer=tweakGatorEscapeTime;
                    
                            // Only player-owned gators get a screen-edge arrow; it is placed right
                            // away so it does not flash at the origin for a frame.
                            if ( state == trapStatesEnum.myTrap ) {
                                traps [ i ].spriteScreenArrow = ( GameObject )Instantiate ( prefabPointerSprite );
                                traps [ i ].spriteScreenArrow.name = "ArrowScreenEdge";
                                tk2dSprite arrow = traps [ i ].spriteScreenArrow.GetComponent<tk2dSprite> ();
                                arrow.spriteId = spriteGreenArrowID;
                                arrow.scale = new Vector3 ( 0.9f, 0.9f, 0.9f );
                                positionScreenArrows ();
                                Debug.Log ( "creating edge arrow" );
                            }
                    
                            if ( traps[i].trapState  == trapStatesEnum.aiTrap) {
                                traps[i].trapState  = trapStatesEnum.aiGator;
                            } else {
                                traps[i].trapState  = trapStatesEnum.myGator;
							}
						} else {
							// A failed roll removes the trap model and puts the trap into the red
							// cooldown with its icons hidden.
							Destroy(traps[i].mainObj);
							traps[i].mainObj=null;
							traps[i].spriteArrow.renderer.enabled = false;
							tk2dSprite sp=traps[i].spriteMain.GetComponent<tk2dSprite>();
							sp.spriteId=sprIDred;
							traps[i].spriteMain.renderer.enabled = false;
							traps[i].timer=tweakTrapCoolDownTime;
							traps[i].trapState=trapStatesEnum.icon_red;
						}
                    }
                    break;
                case trapStatesEnum.myGator:
                case trapStatesEnum.aiGator:
                    // Handles a spawned gator. While it lives, the escape timer runs. Once it has
                    // died, the owner can collect it: an AI boat after 3 seconds if within 6
                    // units, or the player by tapping the gator's arrow before 15 seconds pass.
                    gatorScript gatorScrip = traps[i].mainObj.GetComponent<gatorScript>();
                    bool sprung = false;
                    bool boatAutoEscaped = false;
                    if ( gatorScrip.state != gatorScript.gatorStates.died ) {
                        traps[i].timer-=Time.deltaTime;
                        // gator not dead, should be chasing the boat, dont need to do anything
                        ShowNoShootGator ( i );
                    } else {
                        // deadTimer measures time since the gator died, for the AI pickup delay
                        // and the player's 15-second limit; it is reset when the trap is cleared.
                        traps[i].deadTimer += Time.deltaTime; // gator just died, this helps me countdown time to retrieve before unsprung
                        bool gatorTapped = false;
                        if ( traps [ i ].ownerID > 0 ) {
                            // try to retrieve for AI player
                            if ( traps [ i ].deadTimer > 3 ) {
                                GameObject boat = boats [ traps [ i ].ownerID ].gameObject;
                                Vector3 boatOffset = boat.transform.position - traps[i].mainObj.transform.position;
                                if ( boatOffset.sqrMagnitude < ( 6 * 6 ) ) {
                                    gatorTapped = true; // AI
                                }
                            }
                        } else {
                            // The player collects by tapping the arrow above their dead gator.
                            if ( tapObj && tapObj == traps [ i ].spriteArrow ) {
                                gatorTapped = true; //player
                            }
                            // After 15 seconds uncollected, the gator is lost: forcing the timer
                            // below 0 sends the trap through the cleanup below on this same frame.
                            if ( traps [ i ].deadTimer > 15 ) {
                                traps [ i ].timer = -1;
                                boatAutoEscaped = true;
                                ShowSlideUpText ( "LOST GATOR!" );
                            }
                        }
                        
                        ShowCollectGatorArrow(i);
                        // Collection also forces the timer below 0 so the trap is cleared this
                        // frame; sprung suppresses the escape message.
                        if ( gatorTapped ) {
                            traps[i].timer=-1;
                            sprung = true;
                            
                            // update score with stats
                            if ( traps [ i ].ownerID == 0 ) {
                                // add to hunt result
                                huntResultCash [ traps [ i ].ownerID ] += gatorScrip.twk_stat_dollars;
                                // The player's score-table entry mirrors the player's hunt cash,
                                // and the longest, heaviest and count records feed the results
                                // screen.
                                PlayerInfo.Scores [PlayerInfo.MyPlace] = huntResultCash [ 0 ];
                                huntResultXP += gatorScrip.twk_stat_xp;
                                
                                if ( gatorScrip.twk_stat_length > huntResultLongest ) {
                                    huntResultLongest = gatorScrip.twk_stat_length;
                                }
                                
                                if ( gatorScrip.twk_stat_weight > huntResultHeaviest ) {
                                    huntResultHeaviest = gatorScrip.twk_stat_weight;
                                }
                                
                                huntResultNumGators++;
                            caughtGator booty;
                                booty = new caughtGator ( );
                               booty.weight = gatorScrip.twk_stat_weight;
                               booty.length = gatorScrip.twk_stat_length;
                               booty.type = gatorScrip.gameObject.name;
                               PlayerInfo.caughtGators.Add(booty);
                                
                                
                                PlaySound ( sound_kaChing, Camera.mainCamera.transform.position, 1, 0.6f, false, null, 1 );
                                ShowFloatUp ( "$" + gatorScrip.twk_stat_dollars, gatorScrip.transform.position );
                                
                                string lengthStr = GetFeetInches ( gatorScrip.twk_stat_length );
                                ShowSlideUpText  ( "" + gatorScrip.twk_stat_weight + " LBS.  " + lengthStr );
                                
                            } else {
                                Debug.Log ( "award for AI:"  + traps [ i ].ownerID + " = " + gatorScrip.twk_stat_dollars );
                                // An AI's score entry is found by value: the first entry other
                                // than the player's that equals this AI's current hunt cash gets
                                // the dollars, and so does the AI's cash. If no entry matches,
                                // nothing is awarded.
                                for ( int p = 0; p < 4; p++ ) {
                                    if ( p != PlayerInfo.MyPlace ) {
                                        if ( PlayerInfo.Scores [ p ] == huntResultCash [ traps [ i ].ownerID ] ) {
                                            PlayerInfo.Scores [ p ] += gatorScrip.twk_stat_dollars;
                                            huntResultCash [ traps [ i ].ownerID ] += gatorScrip.twk_stat_dollars;
                                            break;
                                        }
                                    }
                                }
                            }
                            
                        }
                    }
                    // Clears the trap after an escape, a collection or a lost gator. A gator still
                    // alive plays its effect three times, then the gator and edge arrow are
                    // destroyed and the arrow sprite is reset. The trap then enters the red
                    // cooldown.
                    if ( traps [ i ].timer <= 0 ) {
                        traps [ i ].deadTimer = 0;
                        if ( gatorScrip != null && gatorScrip.state != gatorScript.gatorStates.died ) {
                            gatorScrip.doFX ( true, true, 0 );
                            gatorScrip.doFX ( true, true, 0 );
                            gatorScrip.doFX ( true, true, 0 );
                        }
                        // "GATOR ESCAPED!" appears only when the player's gator timed out while
                        // alive and was not collected or already reported lost.
                        if ( !sprung && state == trapStatesEnum.myGator && traps[i].ownerID == 0 && !boatAutoEscaped ) {
							ShowSlideUpText("GATOR ESCAPED!");
						}
                        Destroy ( traps [ i ].mainObj );
                        traps [ i ].mainObj = null;
                        if ( traps [ i ].spriteScreenArrow != null ) {
                            Destroy ( traps [ i ].spriteScreenArrow );
                            traps [ i ].spriteScreenArrow = null;
                        }
                        
                        // The bouncing arrow gets back the scale, sprite, color and position it
                        // had before it was repurposed as a gator marker.
                        traps [ i ].spriteArrow.renderer.enabled = false;
                        tk2dSprite sp = traps [ i ].spriteArrow.GetComponent<tk2dSprite> ();
                        sp.scale = new Vector3 ( 5, 5, 5 );
                        sp.spriteId = spriteGreenArrowID + 1;
                        sp.color = Color.white;
                        gui3d gi = traps [ i ].spriteArrow.GetComponent<gui3d> ();
                        gi.bouncePos = gi.homePos;
                        

                        sp = traps [ i ].spriteMain.GetComponent<tk2dSprite> ();
                        sp.spriteId = sprIDred;
                        traps [ i ].spriteMain.renderer.enabled = false;
                        traps [ i ].timer = tweakTrapCoolDownTime;
                        traps [ i ].trapState = trapStatesEnum.icon_red;
                    }
                    break;
            }
            // After hunt time runs out, traps whose state comes at or before icon_red in the enum
            // are parked in red with a huge timer, so no trap becomes available again; armed traps
            // and gators carry on to completion.
            if ( currHuntTime <= 0 && state <= trapStatesEnum.icon_red ) {
                //ignore these sprites, so time doesnt show them with count, should get set hidden though
                    tk2dSprite sp2 = traps[i].spriteMain.GetComponent<tk2dSprite>();
                    sp2.spriteId = sprIDred;
                    traps[i].trapState = trapStatesEnum.icon_red;
                    traps[i].timer=100000;
                    traps[i].spriteMain.renderer.enabled = false;
                    traps[i].spriteArrow.renderer.enabled = false;
             }
        }
    }

    public void ShowSlideUpText(string txt)
    {
        // Queues messages 2.5 seconds apart in real time. At t=10 a message shows immediately; one
        // sent at 10.5 waits 2.0 seconds and shows at 12.5; one at 11 shows at 15.0 after a
        // 4-second delay.
        float s = nextTextTime;
        float showTime;
        float delay = 0;
        if ( s < Time.realtimeSinceStartup - 2.5f ) {
            showTime = Time.realtimeSinceStartup;
            delay = 0;
        } else {
            showTime = s + 2.5f;
            delay = showTime - Time.realtimeSinceStartup;
        }
        
        // The scheduled time is stored before spawning, so a message sent later in the same frame
        // queues behind this one.
        nextTextTime = showTime;
        
        GameObject obj = ( GameObject )Instantiate ( prefabTextTrapSprung );
        obj.GetComponent<slideOffScreen> ().delaySpawn = delay;
		tk2dTextMesh tex = obj.GetComponent<tk2dTextMesh>();
		tex.text = txt;
    	tex.Commit();
        obj.transform.position = Vector3.zero;
		obj.transform.localPosition = GUI_Camera.transform.position + new Vector3(0,-.8f,5f);
    }
    /// <summary>
    /// Shows text drifting upward from a world position. The point is projected through the main
    /// camera, reopened in GUI camera space at depth 5, and given upward motion, half fade and no
    /// delay.
    /// </summary>
    public void	ShowFloatUp(string stng, Vector3 worldPos)
    {
		GameObject obj = ( GameObject )Instantiate ( prefabTextTrapSprung );
		tk2dTextMesh tex = obj.GetComponent<tk2dTextMesh> ();
		tex.text = stng;
		tex.Commit ();
        
        Vector3 v = Camera.mainCamera.WorldToScreenPoint ( worldPos );
		v = GUI_Camera.ScreenToWorldPoint ( v );
		v.z = 5;
		// The position is set before parenting, while the object has no parent, so it is a world
		// position; parenting afterwards keeps it there.
		obj.transform.localPosition = v;
		obj.transform.parent = GUI_Camera.transform;
    	slideOffScreen sl = obj.GetComponent<slideOffScreen>();
    	sl.delayTime = 0;
    	sl.alphaFade = 0.5f;
		sl.moveDirectiron = new Vector3 ( 0, 0.3f, 0 );
    }

    /// <summary>
    /// Spawns gator prefab gat at trap i and stores it as the trap's mainObj. It spawns at the
    /// trigger plus the GizmoDisplay zone offset, or 2 units in front of the trigger without an AI
    /// zone.
    /// </summary>
    private void spawnGator(int i,GameObject gat)
    {
        Debug.Log("Spawned Gator: " + gat.name);
        Vector3 pos = trapTriggers[i].transform.position;
        GizmoDisplay giz=trapTriggers[i].GetComponent<GizmoDisplay>();
        if ( giz != null && giz.zoneAi ) {
            pos += giz.zoneOffset;
        } else {
            pos += trapTriggers[i].transform.forward*2;
        }
        
        traps[i].mainObj = (GameObject)Instantiate(gat, pos, Quaternion.identity);
        
        //read attrs for gator type in scene....
        gatorScript gs = traps[i].mainObj.GetComponent<gatorScript>();
        if(gs != null) {
            // The gator starts in deathspin and stays within homeRad of its spawn point.
            gs.startState = gatorScript.gatorStates.deathspin;
            gs.homePos = pos;
            gs.homeRad = 1.5f;
			// Race gators always target the player boat; hunt gators target the boat that owns the
			// trap.
			if ( RACING ) {
                gs.setTarget(boats[0].gameObject);
			}
            else
			{
                gs.setTarget(boats[traps[i].ownerID].gameObject);
			}
            
            if ( giz != null && giz.zoneAi ) {
                // An AI zone sets the home radius to the zone radius minus 0.75, at least 1: a
                // zone of 3 gives 2.25 and a zone of 1.5 gives 1.
                float s = giz.zoneRadius - 0.75f;
                if ( s < 1 ) {
                    s = 1;
                }
                
                gs.homeRad = s;
            }
        } else {
            Debug.LogError("ERROR gator prefab is missing GatorScript !!!!");
        }
    }
    
    private void ShowNoShootGator(int i)
    {
        // Marks a live AI-owned gator with the no-shooting arrow floating 1.75 units above it;
        // player gators are left unmarked.
        if(traps[i].ownerID == 0)  return;
        traps[i].spriteArrow.renderer.enabled = true;
        tk2dSprite sp = traps[i].spriteArrow.GetComponent<tk2dSprite>();
        sp.color = Color.white; //this changes with number of shots on gator, not here though since AI can use this
        sp.spriteId = 30;   // the no shooting sprint is near end of GatorArrows
        
        Vector3 pos = traps[i].mainObj.transform.position;
        pos.y += 1.75f;
        gui3d gi = traps[i].spriteArrow.GetComponent<gui3d>();
        gi.bouncePos = pos;
    }

    /// <summary>
    /// Shows the collect arrow over a dead gator, white for the player's and red for an AI's,
    /// scaled to 3 and facing the main camera. If the gator object is gone, the arrow is hidden
    /// instead.
    /// </summary>
    private void ShowCollectGatorArrow(int i)
    {
        tk2dSprite sp = traps[i].spriteArrow.GetComponent<tk2dSprite>();
        if ( traps[i].mainObj == null)
        {
            traps[i].spriteArrow.renderer.enabled = false;
            sp.color = Color.white;
            return;
        }
        
        traps[i].spriteArrow.renderer.enabled = true;
		sp.spriteId = spriteGatorArrowID;
        if(traps[i].ownerID == 0) {
            sp.color = Color.white;
        } else {
            sp.color = Color.red;
        }
        
        Vector3 pos = traps[i].mainObj.transform.position;
        pos.y += 1.75f;
        gui3d gi = traps[i].spriteArrow.GetComponent<gui3d>();
        gi.bouncePos = pos;
        sp.scale = new Vector3 ( 3, 3, 3 );
        traps[i].spriteArrow.transform.forward = -Camera.mainCamera.transform.forward;
    }
    
    /// <summary>
    /// Uses the Inspector reference if set, otherwise the scene object named "GUI Camera". Setup
    /// aborts when neither exists.
    /// </summary>
    private void getGuiCam ()
    {
        if ( GUI_Camera == null ) {
            GameObject cameraObj = GameObject.Find ( "GUI Camera" );
            if ( cameraObj != null ) {
                GUI_Camera = cameraObj.GetComponent<Camera> ( );
            }
        }

        if ( GUI_Camera == null ) {
            Debug.Log ( "getGuiCam() couldnt find 'GUI Camera' !!!" );
        }
    }
    
    // given a GameObject, find which trap has spawned that gator.
    public GameObject getMyHunter (GameObject gator)
    {
        // search for gator in the traps in the scene, return corresponding boat, traps array size stays same, and order in array stays the same as trapTriggers array as well
        for ( int i = 0; i < traps.Length; i++ ) {
            // Returns the boat that owns the trap holding this gator, or null when no trap holds
            // it.
            if ( traps [ i ].mainObj == gator && traps [ i ].ownerID >= 0 ) {
                return boats[traps[i].ownerID].gameObject;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Checkpoint after currCP, wrapping to 0 after the last: with 5 checkpoints, 2 gives 3, 4
    /// gives 0, and any negative value gives 0.
    /// </summary>
    public int GetAiNextCheckPoint ( int currCP )
    {
        if ( currCP < 0 || currCP >= numCheckPoints - 1 ) {
            return 0;
        }
        
        return currCP + 1;
    }
    
    /// <summary>
    /// Returns checkpoint cp's position, or for optional checkpoints a random position among the
    /// checkpoint and its child transforms.
    /// </summary>
    public Vector3 GetCheckPointPos ( int cp, bool optional )
    {
        if ( cp < 0 ) {
            Debug.Log ( "ERROR invalid checkpoint ID :" + cp );
            return Vector3.zero;
        }

        if ( optional )
        {
            // GetComponentsInChildren also returns the checkpoint's own transform, so the
            // checkpoint appears twice in this list: with 2 children it is picked 2 times in 4.
            List<Transform> found = new List<Transform>();
            found.Add(checkPointObjs[cp].transform);
            Transform[] childs = checkPointObjs[cp].transform.GetComponentsInChildren<Transform>();
            foreach(Transform child in childs) {
                found.Add(child);
            }
            int num = UnityEngine.Random.Range(0, found.Count);
            return found[num].position;
        }
        
        return checkPointObjs[cp].transform.position;
    }
    
    // called by AI, find bait slot with bait in it, find play area near boat, and try to place bait in that loc
    public int BaitNearFreeTrap ( Vector3 pos, int boatIX )
    {

        // Called by an AI boat at pos. It claims the first yellow trap within 5 units, using basic
        // bait, and returns the trap's index or -1. The next updateTraps pass arms the trap and
        // gives it to that boat through aiTapped.
        if ( trapTriggers.Length > 0 ) {
            for ( int i = 0; i < trapTriggers.Length; i++ ) {
                if (traps[i].trapState == trapStatesEnum.icon_yellow) {
                    // just spawn my bait in trap played on...
                    // find trap that is free and near player
                    Vector3 offset = trapTriggers [ i ].transform.position - pos;
                    offset.y = 0;
                    float dist = offset.sqrMagnitude;
                    if ( dist < ( 5 * 5 ) ) {
                        baitSelected = 1;
                        traps [ i ].trapState = trapStatesEnum.icon_green_selected;
                        
                        // Boat index 0 is the player, so a value below 1 is replaced by a random
                        // AI index from 1 to 3 (the upper bound 4 is excluded).
                        if ( boatIX < 1 ) {
                            Debug.Log ( "potential problem ai boat index (1-3) = " + boatIX );
                            boatIX = UnityEngine.Random.Range ( 1, 4 );
                        }
                        aiTapped = boatIX;
                        traps [ i ].ownerID = boatIX;
                        return i;
                    }
                }
            }
        }
        // could not find a trap
        return -1;
    }
    
    public int GetMyGator ( int boatID, float timeLimit )
    {
        if ( trapTriggers.Length > 0 ) {
            for ( int i = 0; i < trapTriggers.Length; i++ ) {
                // Returns the first live AI gator owned by boatID with more than timeLimit seconds
                // left before it escapes, or -1.
                if (traps[i].trapState == trapStatesEnum.aiGator && traps[i].ownerID == boatID && traps[i].timer > timeLimit) {
                    // just catch my gator
                    return i;
                }
            }
        }
        
        // could not find a gator
        return -1;
    }
    
    public Vector3 GetTrapPos ( int trapID )
    {
        // Point 2.5 units in front of the trigger, near where gators spawn.
        return trapTriggers [ trapID ].transform.position + trapTriggers [ trapID ].transform.forward * 2.5f;
    }
    public Vector3 GetGatorPos ( int trapID )
    {
        // Falls back to the default spawn point, 2 units in front of the trigger, when the trap
        // has no object.
        if ( traps [ trapID ].mainObj != null ) {
            return traps [ trapID ].mainObj.transform.position;
        }
        return trapTriggers [ trapID ].transform.position + trapTriggers [ trapID ].transform.forward * 2;
    }
    
    public Vector3 GetAiRandomTrapPos ( Vector3 boatPos )
    {
        bool closestTrap = false;
        bool findTrap = false;

        // Two separate rolls pick the behaviour: closest free trap, any free trap, or a random
        // trap. With both chances at 0.4 the odds are 0.4, 0.6 x 0.4 = 0.24, and 0.36.
        if ( UnityEngine.Random.value < aiGoCloseAvail ) {
            findTrap = true;
            closestTrap = true;
        } else if ( UnityEngine.Random.value < aiGoAvail ) {
            findTrap = true;
            closestTrap = false;
        }

        int trapCount = 0;
        
        if ( trapTriggers.Length > 0 ) {
            // The scan starts at a random trap and wraps around once. In "any free trap" mode the
            // first yellow trap found from that start is used; in closest mode the nearest yellow
            // trap is used.
            int rand = UnityEngine.Random.Range(0, trapTriggers.Length);
            if ( findTrap ) {
            int closestIX = -1;
            float minDist = 10000000;
                while ( trapCount < trapTriggers.Length ) {
                    if ( traps [ rand ].trapState == trapStatesEnum.icon_yellow ) {
                        // find free play area and play there,
                        if ( closestTrap ) {
                            Vector3 offset = boatPos - trapTriggers [ rand ].transform.position;
                            offset.y = 0;
                            float dist = offset.sqrMagnitude;
                            if ( dist < minDist ) {
                                closestIX = rand;
                                minDist = dist;
                            }
                        } else {
                            return trapTriggers[rand].transform.position + trapTriggers[rand].transform.forward*1.5f;
                        }
                    }
                    rand++;
                    if ( rand >= trapTriggers.Length ) {
                        rand = 0;
                    }
                    trapCount++;
                }
                if ( closestIX >= 0 ) {
                    return trapTriggers[closestIX].transform.position + trapTriggers[closestIX].transform.forward*1.5f;
                }
            }
            // No free trap, or neither roll succeeded: return a random trap, free or not.
            rand = UnityEngine.Random.Range ( 0, trapTriggers.Length );
            return trapTriggers [ rand ].transform.position + trapTriggers [ rand ].transform.forward * 1.5f;
            
        }
        return Vector3.zero;
    }

    private void setupRacingLevel()
    {
        // Created before any early return, so Update can check the timer list even when setup
        // stops partway.
        pickupTimers = new List<PickupTimerScript> ( );
        getGuiCam ();
        if ( GUI_Camera == null ) {
            Debug.Log ( "Error GUI_Camera==null, exiting setupRacingLevel()" );
            return;
        }
        gameObj = GameObject.Find ( "gameplayManager" );
        if ( gameObj != null ) {
            gameMan = gameObj.GetComponent ( typeof ( gameplayManager ) ) as gameplayManager;
        }
        if ( gameMan == null ) {
            Debug.Log ( "WARNING couldn't find gameplayManager, is there prefab in your map scene?" );
        }
        boats = new List<Boat_Controller> ( );
        WaterObject = GameObject.FindGameObjectWithTag ( "SwampWater" );

        spawnTriggers = GameObject.FindGameObjectsWithTag ( "SpawnPoint" );
        // The four boats need four spawn points; with fewer, setup stops before any boat spawns.
        if ( spawnTriggers.Length < 4 ) {
            Debug.LogError ( "ERROR not enough objects tagged 'SpawnPoint'" );
            return;
        }
        pickupTriggers = GameObject.FindGameObjectsWithTag ( "PickupTrigger" );
        for ( int i = 0; i < pickupTriggers.Length; i++ ) {
            GameObject pre = getPickup ( );
            Instantiate ( pre, pickupTriggers [ i ].transform.position, pre.transform.rotation );
        }

        trapTriggers = GameObject.FindGameObjectsWithTag ( "TrapTrigger" );
        if ( trapTriggers.Length < 1 ) {
            Debug.LogError ( "Warning no objects tagged 'TrapTrigger', no gators will be spawned" );
        }
        traps = new trapGator[ trapTriggers.Length ];


        numCheckPoints = 0;
        // Checkpoints are taken from the "Colliders" object. A checkpoint whose name contains
        // "finish" or "Finish" is forced to the last ID; the others keep their preset IDs. The
        // array is filled by ID, so IDs must be unique and below the count.
        GameObject coll = GameObject.Find ( "Colliders" );
        if ( coll != null ) {
            checkPoint[] cpObs = coll.GetComponentsInChildren<checkPoint>();
            numCheckPoints = cpObs.Length;

             Debug.Log("found race checkpoints :" + numCheckPoints);
            
            checkPointObjs = new GameObject[numCheckPoints];
            for ( int i = 0; i < numCheckPoints; i++ ) {
                if ( cpObs [ i ].name.Contains ( "finish" ) || cpObs [ i ].name.Contains ( "Finish" ) ) {
                    cpObs [ i ].checkPointID = numCheckPoints - 1;
                }
                int index = cpObs [ i ].checkPointID;
                checkPointObjs [ index ] = cpObs [ i ].gameObject;
            }
        }
        
        spawnBoats ();

        raceTimer = 1;
        raceTimerInt = 4;

        // Starting places for boats 0 to 3, i.e. the player starts last; calcRacePositions
        // replaces them once racing begins.
        racePlace = new int[] { 3, 2, 1, 0 };
        // Race levels put a random gator at every trap trigger right away; spawnGator points each
        // one at the player boat.
        for ( int i = 0; i < trapTriggers.Length; i++ ) {
            GameObject pre = prefabGators [ UnityEngine.Random.Range ( 0, prefabGators.Length) ];
            spawnGator(i,pre);
        }
    }

    private void setupHuntLevel()
    {
        // Also starts a fresh caught-gator list, which the results screen reads.
        pickupTimers = new List<PickupTimerScript> ( );
        PlayerInfo.caughtGators = new List<caughtGator>();
        getGuiCam ( );
        if ( GUI_Camera == null ) {
            Debug.Log ( "Error GUI_Camera==null, exiting setupHuntLevel()" );
            return;
        }
        gameObj = GameObject.Find ( "gameplayManager" );
        if ( gameObj != null ) {
            gameMan = gameObj.GetComponent ( typeof ( gameplayManager ) ) as gameplayManager;
        }
        if ( gameMan == null ) {
            Debug.Log ( "WARNING couldn't find gameplayManager, is there prefab in your map scene?" );
        }
        raceTimer = 1;
        raceTimerInt = 4;
        gators = new List<gatorScript> ( );
        boats = new List<Boat_Controller> ( );
        WaterObject = GameObject.FindGameObjectWithTag ( "SwampWater" );

        spawnTriggers = GameObject.FindGameObjectsWithTag ( "SpawnPoint" );
        if ( spawnTriggers.Length < 4 ) {
            Debug.LogError ( "ERROR not enough objects tagged 'SpawnPoint'" );
            return;
        }

        trapTriggers = GameObject.FindGameObjectsWithTag ( "TrapTrigger" );
        // A hunt needs at least two trap triggers; with fewer, setup stops before traps or boats
        // exist.
        if ( trapTriggers.Length < 2 ) {
            Debug.LogError ( "ERROR probably not enough objects tagged 'TrapTrigger'" );
            return;
        }
        
        pickupTriggers = GameObject.FindGameObjectsWithTag ( "PickupTrigger" );
        for ( int i = 0; i < pickupTriggers.Length; i++ ) {
            GameObject pre = getPickup ( );
            Instantiate ( pre, pickupTriggers [ i ].transform.position, pre.transform.rotation );
        }

        traps = new trapGator[ trapTriggers.Length ];
        // Each trap gets a main icon at least 1 unit above the water and a bouncing arrow 1.4
        // units higher, and starts yellow.
        if ( prefabTrapSprite != null ) {        
            // find waterHeight
            for ( int i = 0; i < trapTriggers.Length; i++ ) {
                Vector3 pos = trapTriggers [ i ].transform.position;
                if ( WaterObject != null ) {
                    if ( pos.y < WaterObject.transform.position.y + 1 ) {
                        pos.y = WaterObject.transform.position.y + 1;
                    }
                }
                traps[i].spriteMain=(GameObject)Instantiate(prefabTrapSprite,pos,Quaternion.identity);
                pos.y+=1.4f;
                traps[i].spriteArrow=(GameObject)Instantiate(prefabArrowSprite,pos,Quaternion.identity);
                traps[i].trapState=trapStatesEnum.icon_yellow;    
            }
            
        }             
        // The hunt clock starts here but only counts down in the Hunting and ChoosingBait states.
        currHuntTime = totalHuntTime;
        
        spawnBoats();
        
        // now to engines off
        boats[0].engineOn=false;
        // Engines stay off until the countdown finishes.
        boats[1].engineOn=false;
        boats[2].engineOn=false;
        boats[3].engineOn=false;
    }

    private	void	spawnBoats()
    {
        // Boats take consecutive spawn points from a random start, wrapping around the list.
        int rand = UnityEngine.Random.Range ( 0, spawnTriggers.Length );
        float maxAiGoCl = 0.4f;
        float maxAiGo = 0.4f;
        float minAiGoCl = 0.1f;
        float minAiGo = 0.1f;
        // AI trap-seeking chances scale with the player's level clamped to 0..30: level 15 gives a
        // factor of 0.5, so both chances become 0.25.
        float useLevel = Mathf.Clamp(PlayerInfo.Level, 0, 30);
        float facLvl = useLevel / 30.0f;
        facLvl = Mathf.Clamp01 ( facLvl );
        aiGoCloseAvail = Mathf.Lerp(minAiGoCl, maxAiGoCl, facLvl);
        aiGoAvail = Mathf.Lerp(minAiGo, maxAiGo, facLvl);
        
        getLevelDiff ();
        
        for ( int i = 0; i < 4; i++ ) {
            GameObject boatTmp;
            GameObject bPrefab = prefabBoat;
            string boatId = string.Empty;
            int boatIX = 0;
            if ( i == 0 ) {
                if ( PlayerInfo.StoreItems != null ) {
                    if ( PlayerInfo.CurrentBoatIndex >= 0 ) {
                        boatIX = PlayerInfo.CurrentBoatIndex;
                        // The player's boat comes from the current boat store item, with its index
                        // clamped into the store list, and its prefab is loaded from Resources
                        // under "boats/". If the name is empty or the load fails, prefabBoat is
                        // used.
                        int safeIX = Mathf.Clamp ( boatIX, 0, PlayerInfo.StoreItems [ 0 ].Count - 1 );
                        if ( safeIX != boatIX ) {
                            Debug.Log ( "WARNING boatIX clamped IX = " + safeIX );
                            boatIX = safeIX;
                        }

                        boatId = PlayerInfo.StoreItems [ 0 ] [ boatIX ].ToolID;
                        string pre = PlayerInfo.StoreItems [ 0 ] [ boatIX ].stats [ "Prefab" ];
                        if ( pre != string.Empty ) {
                            GameObject loaded = ( GameObject )Resources.Load ( "boats/" + pre );
                            if ( loaded != null ) {
                                bPrefab = loaded;
                            }
                        }
                    } else {
                        Debug.Log ( "PlayerInfo.CurrentBoatIndex < 0" );
                    }
                } else {
                    Debug.Log ( "PlayerInfo.StoreItems==null" );
                }
            } else {
                bPrefab = prefabBoat;
                if ( PlayerInfo.m != null ) {
                    if ( PlayerInfo.m.LOADED_BOATS ) {
                        int max = PlayerInfo.m.boat_prefabs.Length;
                        if ( max > 0 ) {
                            // AI boats pick a random entry of the loaded boat prefab names, and
                            // the same index selects their store id.
                            boatIX = UnityEngine.Random.Range ( 0, max );
                            boatId = PlayerInfo.StoreItems [ 0 ] [ boatIX ].ToolID;
                            string preStr = PlayerInfo.m.boat_prefabs [ boatIX ];
                            if ( preStr != string.Empty ) {
                                GameObject loaded = ( GameObject )Resources.Load ( "boats/" + preStr );
                                if ( loaded != null ) {
                                    bPrefab = loaded;
                                } else {
                                    Debug.Log ( "FAILED Resources.Load(" + preStr + ")" );
                                }
                            } else {
                                Debug.Log ( "WARNING boatName== ' '" );
                            }
                        } else {
                            Debug.Log ( "WARNING PlayerInfo.m.boat_prefabs.Length == 0" );
                        }
                    } else {
                        Debug.Log ( "WARNING PlayerInfo.m.LOADED_BOATS == false" );
                    }
                } else {
                    Debug.Log ( "WARNING PlayerInfo.m == null" );
                }
            }
            // The GameObject is found through its Boat_Controller, so every boat prefab must carry
            // that component.
            boatTmp = (GameObject)Instantiate(bPrefab, spawnTriggers[rand].transform.position, spawnTriggers[rand].transform.rotation);
			boats.Add(boatTmp.GetComponent<Boat_Controller>());
			rand++;
			if(rand >= spawnTriggers.Length)
				rand = 0;
                
			if ( i == 0 ) {
				boats[i].huntController = base.gameObject.GetComponent<GatorHunting_Controller>();
				boats [ i ].name = "BOAT-" + boats [ i ].name;
				boats[i].setPlayerBoat(true, i);
				playerBoat = boats[i];
				
                boats [ i ].SetupStats ( boatIX, boatId, 0, 0 );
			} else {
				boats[i].huntController = base.gameObject.GetComponent<GatorHunting_Controller>();
				boats [ i ].name = "BOAT-" + boats [ i ].name;
				boats[i].setPlayerBoat(false, i);
                // AI boats get a small per-index stat offset: boat 1 -0.05, boat 2 0, boat 3
                // +0.05, together with the level difficulty.
                float adde = 0.05f * ( i - 2 );
				boats[i].SetupStats(boatIX, boatId, adde, levelDifficulty);
			}
			boats[i].engineOn=false;
            boats[i].assignedGun = prefabGuns [ 0 ];
            
            PlayerManager driver;
             Transform driverNode = GameUtil.FindChildTransform ( boatTmp.transform, "driver node" );
             // Each boat gets a randomised driver. If the named node is missing, adding the
             // component fails, the failure is logged, and the boat is still set up.
             try {
                driver = driverNode.gameObject.AddComponent<PlayerManager> ( );
                driver.RANDOM = true;
            } catch {
                Debug.Log ( "Could not find driver node" );
            }
            
            Transform shooterNode = GameUtil.FindChildTransform ( boatTmp.transform, "shooter node" );
            try
            {
				driver = shooterNode.gameObject.AddComponent<PlayerManager>();
                // The player's shooter uses the player's selected owned character; AI shooters are
                // random.
                if ( i == 0 ) {
                    driver.CONFIG = PlayerInfo.PlayerOwnedCharacters [ PlayerInfo.CurrentCharacterIndex ];
                } else {
                    driver.RANDOM = true;
                }
            } catch {
                Debug.Log ( "Could not find shooter node" );
            }
            
            boats[i].gotPlayerManagers = true;
        }
    }

    /// <summary>
    /// Converts this frame's touches into raycasts and mouse-style messages, and records what a tap
    /// or release hit in tapObj and tapUpObj. During bait choice the GUI camera and the bait sprite
    /// layer are used instead.
    /// </summary>
    private void touchUpdate()
    {
        // Cleared before any early return, so a tap is never seen on more than one frame.
        tapObj = null;
        tapUpObj = null;
        int layMask = 1 << 14; // guiCam, but also multiplayer P1
        Camera rayCam = Camera.mainCamera;
        if ( m_GameState == GameState.ChoosingBait ) {
			layMask = 1 << 10;//trap prefabs
			rayCam = GUI_Camera; //if we are in bait screen, chose in bait screen
        }

        if ( GUI_Camera == null ) {
            return;
        }

        int count = Input.touchCount;

        if ( count != 0 ) {
            for ( int idx = 0; idx < Input.touchCount; idx++ ) {
                Touch touch = Input.GetTouch ( idx );

                RaycastHit hit = new RaycastHit ( );
                Ray ray = rayCam.ScreenPointToRay ( touch.position );
                if ( Physics.Raycast ( ray, out hit, Mathf.Infinity, layMask ) ) {
                    switch ( touch.phase ) {
                        case TouchPhase.Began:
                            hit.transform.gameObject.SendMessage ( "OnMouseDown", SendMessageOptions.DontRequireReceiver );
                            // When several touches begin in one frame, the last one hit wins.
                            tapObj = hit.transform.gameObject; //....so emulate OnMouseDown 
                            Debug.Log ( "tap screen :" + tapObj.name );
                            break;

                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            hit.transform.gameObject.SendMessage ( "OnMouseUp", SendMessageOptions.DontRequireReceiver );
                            tapUpObj = hit.transform.gameObject;
                            break;

                        case TouchPhase.Moved:
                            hit.transform.gameObject.SendMessage ( "OnMouseExit", SendMessageOptions.DontRequireReceiver );
                            break;

                        default:
                            break;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Plays a one-shot clip at the volume times the saved sound level, on a temporary object under
    /// the sound container. The object is destroyed 0.15 seconds after the clip ends.
    /// </summary>
    public void PlaySound ( AudioClip sound, float vol )
    {
        if ( sound == null ) {
            Debug.Log ( "warning NULL sound " );
            return;
        }
        
        GameObject obj = new GameObject ( "Temp (Sound)" );
        AudioSource source = obj.AddComponent<AudioSource> ();
        float maxDist = 20;
        obj.name = "Temp (Sound) " + sound.name;

        vol *= sound_volume;

            source.maxDistance = maxDist;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.clip = sound;
        source.volume = vol;
        source.pitch = 1;
        source.priority = 100;
        source.loop = false;
        source.Play();
        if ( soundContainer != null ) {
            obj.transform.parent = soundContainer.transform;
        }
        
        // looping sounds remain untill disabled
        if ( source.loop == false ) {
            Destroy ( obj, sound.length + 0.15f );
        }
    }
    
	/// <summary>
	/// Plays a clip at a world position with the given pitch, volume, loop flag and priority. It
	/// returns the audio object for looping sounds, so the caller can stop them, and null for
	/// one-shots, which destroy themselves.
	/// </summary>
	public	GameObject PlaySound(AudioClip sound, Vector3 pos, float pit, float vol, bool loop, GameObject parentObj, int pri)
    {
        if ( sound == null ) {
            Debug.Log ( "warning NULL sound " );
            return null;
        }
        
        GameObject obj = new GameObject ( "Temp (Sound)" );
        AudioSource source = obj.AddComponent<AudioSource> ();
        // With no parent given, the sound container becomes the parent.
        if ( parentObj ) {
        } else if ( soundContainer != null ) {
            parentObj = soundContainer;
        }
        float maxDist = 20;
        obj.name = "Temp (Sound) " + sound.name;

        source.maxDistance = maxDist;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.clip = sound;
        source.volume = vol * sound_volume;
        source.pitch = pit;
        obj.transform.position = pos;
        source.priority = pri;
        source.loop = loop;
        source.Play();
        // The world position was set before parenting, so the sound stays at pos. This also moves
        // this controller's own GameObject to the parent's position.
        if ( parentObj != null ) {
            obj.transform.parent = parentObj.transform;
            transform.position = parentObj.transform.position;
        }
        
        // looping sounds remain untill disabled
        if ( loop == false ) {
            if ( pri == 69 ) {
                Destroy ( obj, sound.length + 0.15f );
            } else {
                Destroy ( obj, sound.length + 0.15f );
            }
            return null;
        }
        return obj;
    }
    
    //--------------
    public int getPlace ( int boatIX )
    {
        // Place of boat boatIX, 0 being first.
        return racePlace [ boatIX ];
    }
    /// <summary>
    /// Place of the given boat, or 3 (last) when it is not one of the four.
    /// </summary>
    public int getPlace ( Boat_Controller boat)
    {
        for ( int i = 0; i < 4; i++ ) {
            if ( boats [ i ] == boat ) {
                return racePlace [ i ];
            }
        }
        return 3;  //worst;
    }
    
    /// <summary>
    /// Ranks the four boats by checkpoints completed times 10 plus the fraction of the way to the
    /// next checkpoint. With 5 checkpoints done and 20 of 50 units left, that is 50 + 0.6 x 0.99 =
    /// 50.594. The fraction stays below 1, so checkpoint count always dominates.
    /// </summary>
    public void	calcRacePositions()
    {
        float[] value=new float[4];
        int[] map=new int[]{0,1,2,3};
        
        for(int i=0; i<4; i++) {
            Boat_Controller bot=boats[i];
            value[i]=((float)bot.checkPointsCompleted) * 10;
            int last=bot.checkPoint;
            // A boat that has not reached any checkpoint is measured from the last checkpoint (the
            // finish line) toward checkpoint 0.
            if(last < 0) last=numCheckPoints-1;
            
            int next=last+1;
            if(next >= numCheckPoints) next=0;
            
            // see how close you are to next
            Vector3 lastPos=GetCheckPointPos(last, false);
            Vector3 nextPos=GetCheckPointPos(next, false);
            
            lastPos.y=nextPos.y=0;
            
            float dist=(nextPos-lastPos).magnitude;
            Vector3 pos=bot.transform.position;
            pos.y=0;
            float dist2=(nextPos-pos).magnitude;
            // Progress is 1 minus the remaining distance over the segment length; being farther
            // than the segment length gives 0.
            float factor=dist2/dist;
            factor=1.0f-factor;
            factor*=0.99f; // point or less
            if(factor < 0) factor=0;
            
            value[i]+=factor;
            
            
        }
        
        // since only 3 force values we can do:
        for(int i=0; i<3; i++) {
            // Sorts in descending order while map tracks which boat is at each rank; three passes
            // over three neighbouring pairs are enough for four values.
            for(int j=0; j<3; j++) {
                if(value[j] < value[j+1]) {
                    float val=value[j];
                    value[j]=value[j+1];
                    value[j+1]=val;
                    int ix=map[j];
                    map[j]=map[j+1];
                    map[j+1]=ix;
                }
            }
        }
        // Inverts the sorted order: racePlace[boat] gets that boat's rank.
        for(int i=0; i<4; i++) {
            int ix=map[i];
            racePlace[ix]=i;
        }
    }

    /// <summary>
    /// With 2 laps, lapsCompleted 0 shows "LAP 1", 1 shows "FINAL LAP!", and 2 or more shows
    /// nothing.
    /// </summary>
    public void OnLap ( Boat_Controller boat )
    {
        // played, so lets notify player it a new lap!
        if ( boat.player ) {
            if ( boat.lapsCompleted == tweakRACE_laps - 1 ) {
                ShowSlideUpText ( "FINAL LAP!" );
            }else if ( boat.lapsCompleted < tweakRACE_laps ) {
                ShowSlideUpText("LAP " + (boat.lapsCompleted+1));
            }
        }
    }
    
    public void	OnCheckPoint(Boat_Controller boat)
    {
        // Rubber banding relative to the player: a boat with more checkpoints than the player gets
        // -0.07, one with fewer gets +0.07, and a boat level with the player is left alone.
        if(boat.checkPointsCompleted > boats[0].checkPointsCompleted) {
            boat.rubberBanding(-0.07f);
        } else if(boat.checkPointsCompleted < boats[0].checkPointsCompleted) {
            boat.rubberBanding(0.07f);
        }
        if ( boat.race_finished ) {
            if ( !LoadingScreen.ENABLED ) {
                PlaySound ( sound_raceEnd, Camera.mainCamera.transform.position, 1, 0.6f, false, null, 1 );
                // Every finisher gets the end sound and only the first gets the crowd cheer; no
                // sound plays while the loading screen is up.
                if(numRaceFinished == 0) {
                    PlaySound ( sound_raceCrowdWin, Camera.mainCamera.transform.position, 1, 0.6f, false, null, 1 );
                }
            }
            numRaceFinished++;
            boat.engineOn = false;

            // Only the player's finish ends the race: third across gets place 2, and updateRacing
            // then writes results and leaves after 5 seconds.
            if ( boat.player ) {
                ChangeGameState ( GameState.race_over );
                PlayerInfo.MyPlace = boats [ 0 ].race_finalPosition = numRaceFinished - 1;
                finishTime = boat.finishTime;
                RaceOver ( );
                Debug.Log ( "finishTime =" + finishTime );
            }
        }
    }
    
    /// <summary>
    /// Formats seconds as mm:ss:cc with truncation, e.g. 83.456 gives "01:23:45".
    /// </summary>
    private string formatTime(float tim)
    {
        int val = ( int )( tim );
        int min = val / 60;
        int sec = val - ( min * 60 );
        float sub = tim - val;
        int cent = ( int )( ( sub ) * 100 );
        
        Debug.Log ( "finishTime=" + tim + "   min" + min + "   sec" + sec );
        return String.Format ( "{0:00}", min ) + String.Format ( ":{0:00}", sec ) + String.Format ( ":{0:00}", cent );
    }

    /// <summary>
    /// Shows the race-over text under the GUI camera when the prefab is set.
    /// </summary>
    private void RaceOver()
    {
        if ( prefabTextRaceOver != null ) {
            GameObject obj = ( GameObject )Instantiate ( prefabTextRaceOver );
            obj.transform.localPosition = new Vector3 ( 0, .6f, 5 );
            obj.transform.parent = GUI_Camera.transform;
        }
    }
    
    /// <summary>
    /// Stops all four boats and shows the hunt-over text 5 units in front of the GUI camera.
    /// </summary>
    private void HuntOver()
    {
        // no engines now!
        boats[0].engineOn=false;
        boats[1].engineOn=false;
        boats[2].engineOn=false;
        boats[3].engineOn=false;
        if ( prefabTextHuntOver != null ) {
            GameObject obj = ( GameObject )Instantiate ( prefabTextHuntOver );
            obj.transform.position = new Vector3(0,0.6f,5) + GUI_Camera.transform.position;
        }
     }
    
    /// <summary>
    /// Keeps one on-screen countdown per pickup sprite. Taking the same pickup again resets that
    /// row's time instead of adding a second row.
    /// </summary>
    private void showPickupTimer ( int spriteID, float timeLeft )
    {
        
        foreach ( PickupTimerScript item in pickupTimers ) {
            if ( item.spr.spriteId == spriteID ) {
                item.timer = timeLeft;
                return;
            }
        }
        
        // A new row goes below the existing ones and shows the whole seconds left.
        GameObject obj = ( GameObject )Instantiate ( prefabPickupTimer );
        PickupTimerScript script = obj.GetComponent<PickupTimerScript>();
        script.timer = timeLeft;
        pickupTimers.Add ( script );
        positionPickupTimer ( script, pickupTimers.Count - 1 );
        script.tex.text = (( int )timeLeft).ToString();
        script.tex.Commit();
        script.spr.spriteId = spriteID;
    }
    
     /// <summary>
     /// Row i sits 0.2 units lower per row from 0.666. The horizontal offset scales with the aspect
     /// ratio: 4:3 gives -1.14, 16:9 about -1.52.
     /// </summary>
     private void positionPickupTimer ( PickupTimerScript pts, int i )
    {
        float ar = ( float )Screen.width / Screen.height;
        float dist = 0.2f;
        // Divides by 1.33334, the 4:3 aspect ratio, so 4:3 screens get exactly -1.14.
        float dir = -1.14f * ar / 1.33334f; // 800x600 res issues

        Vector3 pos = GUI_Camera.transform.position + new Vector3(dir,0.666f-(dist*i),5);
        pts.gameObject.transform.position = pos;
    }
    
    /// <summary>
    /// Ticks every pickup countdown. The label shows the integer part plus one (4.3 shows "5") and
    /// is only recommitted when it changes. Expired rows are removed and the remaining rows are
    /// laid out again.
    /// </summary>
    private void updatePickupTimers ()
    {
        bool changed = true;
        for ( int i=0; i<pickupTimers.Count; i++ ) {
            int prev = ( int )pickupTimers [ i ].timer + 1;
            pickupTimers [ i ].timer -= Time.deltaTime;
            int next = (int)pickupTimers[i].timer+1;
            if(prev != next) {
                pickupTimers[i].tex.text = next.ToString();
                pickupTimers[i].tex.Commit();
                
            }
            if ( pickupTimers [ i ].timer <= 0 ) {
                GameObject delObj = pickupTimers [ i ].gameObject;
                pickupTimers.Remove ( pickupTimers [ i ] );
                Destroy ( delObj );
                // Stepping back keeps the loop on the element that moved into the removed slot.
                i--;
            }
        }
        if ( changed ) { // positioning if size then changes, sloppy, but whatever
            int i = 0;
            // Re-laying out every row closes gaps left by expired timers.
            foreach ( PickupTimerScript item in pickupTimers ) {
                positionPickupTimer ( item, i );
                ++i;
            }
        }
    }
    
    /// <summary>
    /// Applies a collected pickup: cash and XP go straight into the PlayerInfo totals, timed
    /// pickups set their timer and show a countdown row, and most show a slide-up message.
    /// </summary>
    public void playerGotPickup ( pickupTypes pickupID )
    {
        int sprID = 31 + ( ( int )pickupID - ( int )pickupTypes.bigshot );//2.4 spriteID index start at 31
        switch ( pickupID ) {
            // Cash adds pickupCash (10) with no message; XP adds pickupXP (5) and shows it.
            case pickupTypes.cash:
                PlayerInfo.GatorProfits += pickupCash;
                break;
            case pickupTypes.xp:
                PlayerInfo.SwamperExperience += pickupXP;
                ShowSlideUpText ( "" + pickupXP + " XP" );
                break;
            case pickupTypes.bigshot:
                timerBigShot = tweakBigShotTime;
                ShowSlideUpText ( "BIG SHOT!" );
                showPickupTimer ( sprID, tweakBigShotTime );
                break;
            case pickupTypes.noreload:
                timerNoReload = tweakNoReloadTime;
                ShowSlideUpText ( "NO RELOAD!" );
                showPickupTimer ( sprID, tweakNoReloadTime );
                break;
            case pickupTypes.repair:
                // Only the message is shown here.
                ShowSlideUpText ( "BOAT REPAIRED!" );
                break;
            // Shows the message and a countdown row for tweakTimerCrit seconds.
            case pickupTypes.autoCrit:
                ShowSlideUpText ( "AUTO-CRIT!" );
                showPickupTimer ( sprID, tweakTimerCrit );
                break;
            // Speedup only sets timerSpeedup, using the racing or hunting duration, with no
            // message or countdown row.
            case pickupTypes.speedup:
          		if ( RACING ) {
					timerSpeedup = tweakTimerSpeedupRacing;
                } else {
                    timerSpeedup = tweakTimerSpeedup;
                }
				break;
        }
    }
}
