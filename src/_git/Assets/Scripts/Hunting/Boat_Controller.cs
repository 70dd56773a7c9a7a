/*
 * Drives one swamp boat, either player-controlled or AI, through a hand-rolled float model,
 * twin-stick steering, an onboard shooter and damage and respawn handling. Awake and Start find
 * the wave mesh, scene objects, FX and the hunt controller; setPlayerBoat and SetupStats are then
 * called from outside to pick the control mode and the stats. Each frame Update runs timers and FX
 * and either reads the right stick or runs AI navigation and the hunt state machine. FixedUpdate
 * samples the wave height and applies thrust, buoyancy and torque, and LateUpdate aims and fires
 * the gun. Left_Direction carries drive input and shootVector carries aim between these passes,
 * while animateBoat and updateAnims sequence the crew animations and clip reloads.
 */
using UnityEngine;

public class Boat_Controller : MonoBehaviour 
{
	/// <summary>
	/// Order matters: ShooterUpdate compares these values with &lt; and &lt;=, so none through fail
	/// sort below ShootAnims and reload, aim and shoot sort above it; inserting members shifts
	/// those tests.
	/// </summary>
	public enum animEvent { none, idle, drive, cheer, fail, ShootAnims, reload, aim, shoot };
	/// <summary>
	/// Last action passed to animateBoat; ShooterUpdate and updateAnims read it to tell whether a
	/// reload or aim pose is already playing.
	/// </summary>
	private animEvent lastAnim = animEvent.none;
	
		
	/// <summary>
	/// When set, Update, FixedUpdate and LateUpdate skip control, physics and shooting, and the
	/// boat is simply pinned to the wave surface.
	/// </summary>
	public bool fxOnly;				// only being used for boat fx
	
	public bool player;
	public bool camYstable = true;
	public float lookAhead = 0.4f;

	//anim type
	public enum driverType{ outboard_rear_right, outboard_rear_left, outboard_side_left, wheel_stand,wheel_sit,fan_left };
	/// <summary>
	/// Selects the driver idle clip in PlayDriverIdle; wheel_stand and wheel_sit share one clip,
	/// and outboard_rear_left falls through to the default.
	/// </summary>
	public driverType driverAnimType;

	public float boatHealth = 100.0f;
	public float boatArmor = 0.0f;
	public float boatAccel = 0.8f;
	public float maxBoatSpd = 6.0f;
	/// <summary>
	/// Speed and acceleration at boatSkill 1 for AI boats; rubberBanding rebuilds maxBoatSpd and
	/// boatAccel from these two values.
	/// </summary>
	float baseBoatSpeed = 6.0f;
	/// <summary>
	/// floatMePhys clamps the signed heading error, in degrees, to this value before turning it
	/// into torque, so it caps the turning force per step.
	/// </summary>
	public float boatTurnRate = 1.0f;			// the max angle of turn
	float baseBoatAccel = 1.0f;

	public float buoyancy = 0.75f;
	public AudioClip sfx_motor_idle;
	public AudioClip sfx_motor_roar;
	public GameObject DualStick_Prefab;

	// Bob the boat
	public float yBobSize = 0.15f;
	public float yBobFreq = 3.0f;
	public float flattenForce = 3.5f;
	public float noseUpForce = 0.4f;
	public float turnLeanForce = 0.05f;
	
	public float yOffset = -0.075f;
	public float myFloatRadius = 0.05f;
	
	public GameObject FXprefabMotorJet;
	public GameObject FXprefabWake;
		
	public Camera GUI_Camera;
	
	public Transform Main_Camera;
	
	public Vector3 waterOffset;
	
	/// <summary>
	/// Store index and item ID of this boat, set by SetupStats; resetStats does nothing while
	/// either is unset.
	/// </summary>
	int toolBoatIX = -1;
	string toolBoatID = string.Empty;
	
	public Vector3 boatMove;
	NavMeshAgent navAgent;
	/// <summary>
	/// Seconds until a sunk boat is restored; manageTimers counts it down.
	/// </summary>
	float respawnTimer;
	/// <summary>
	/// Taken from boatHealth in Start and replaced by resetStats when store stats load; health bars
	/// show boatHealth divided by this.
	/// </summary>
	float maxBoatHealth;
	
	/// <summary>
	/// Pickup timers in seconds; while above zero they raise the speed cap in MoveBoat and force
	/// critical hits for the player in ShooterUpdate.
	/// </summary>
	float timerSpeedup;
	float timerCrit;

	/// <summary>
	/// Vertical force model that floatMePhys uses instead of Unity gravity: phys_myGrav pulls down
	/// while the hull is above the float line, phys_myBuoy pushes up while it is below, both scaled
	/// by phys_forceMul.
	/// </summary>
	public float phys_myGrav = -9.8f;
	public float phys_myBuoy = 14.0f;
	
	public float phys_forceMul = 30.0f;
	public float phys_torqueMul = 10.0f;
	
	/// <summary>
	/// floatMePhys blends the two Y values to damp vertical speed, using the water value low in the
	/// water and the air value high above it.
	/// </summary>
	public float phys_DragXZair = 0.99f;
	public float phys_DragYair = 1.0f;
	public float phys_DragXZwater = 0.97f;
	public float phys_DragYwater = 0.9f;
	
	/// <summary>
	/// Set to 1 plus the skill bonus in SetupStats; rubberBanding then keeps it within 0.85 to 1.15
	/// for AI boats.
	/// </summary>
	float boatSkill;					// bonus multiplier mods stats by level
	/// <summary>
	/// Current AI behaviour; changed only through changeAiState and read in Update to pick the hunt
	/// step.
	/// </summary>
	aiStates aiState;
	
	
	/// <summary>
	/// Cached in Awake after the water lookup, so it stays null if Awake returned early.
	/// </summary>
	[HideInInspector]
	public Transform m_Transform;			// our transform
	
	[HideInInspector]
	public GUIControls_DualStick guicontrols_dualstick;		// Dual Stick reference 


	// Gun Stuff
	Vector3 Last_Direction = Vector3.zero;
	/// <summary>
	/// Drive input on the ground plane, length 0 to 1: from the left stick or keyboard for the
	/// player, toward the nav agent for AI. MoveBoat pushes along it and updateSound reads its
	/// length as throttle.
	/// </summary>
	Vector3 Left_Direction = Vector3.zero;
	/// <summary>
	/// Bullet direction, rebuilt from shootVector on each firing pass and scaled by GunSpeed at the
	/// start of ShooterUpdate.
	/// </summary>
	Vector3 Right_Direction = Vector3.zero;
	/// <summary>
	/// Index into huntController.Bullet_Prefabs; nothing in this class changes it from 0.
	/// </summary>
	int Gun = 0;
	/// <summary>
	/// Rounds left in the clip; it starts at 0, so the first ShooterUpdate with a shooter goes
	/// straight to the reload branch.
	/// </summary>
	int bullets;

	float GunSpeed = 18.0f;
	float gunRange = 5.0f;
	int clipSize = 3;
	/// <summary>
	/// Seconds between shots; Next_Shot is reset to it after each shot and while not aiming.
	/// </summary>
	float rof = 1.5f;
	/// <summary>
	/// Countdown to the next allowed shot; while it is high the aim arc is drawn wider.
	/// </summary>
	float Next_Shot;
	float bulletDamage = 30;	
	/// <summary>
	/// Compared against Random.value * 100, so this is a percentage: 10 gives a 10% crit chance and
	/// the default 0.1 gives 0.1%.
	/// </summary>
	float gunCritChance = 0.1f;

	Transform shooterNode;			// shooter node, localscale = 1
	Transform driverNode;			// driver node, localscale = 1

	[HideInInspector]
	public PlayerManager driver;
	[HideInInspector]
	public PlayerManager shooter;
	[HideInInspector]
	public bool gotPlayerManagers = false;
		
	
	////////////////////////////////
	//	RACING VARS
	[HideInInspector]
	public int checkPoint = -1;				// current checkpoint
	[HideInInspector]
	public int lapsCompleted = 0;
	public int checkPointsCompleted=0;
	[HideInInspector]
	public int race_finalPosition=3;
	[HideInInspector]
	public bool race_finished = false;		// work out the end of the race by last boats positions
	[HideInInspector]
	public float finishTime;
	//	RACING VARS	
	////////////////////////////////
	
	[HideInInspector]
	public bool engineOn = false;
	

	// Boat water stuff
	GameObject WaterObject;
	MeshWave waterMesh;
	float storedWaterY;
	float currWaterY;
	bool inWater;

	bool bigJump;
	bool landed;
	
	/// <summary>
	/// Rigidbody speed, refreshed at the top of floatMePhys each physics step and reused by FX,
	/// sound, ramp jumps and AI agent speed.
	/// </summary>
	float velMag;

	/// <summary>
	/// Drags from the prefab; floatMePhys restores them in water and halves them in the air.
	/// </summary>
	float storeDrag;
	float storeAngDrag;

	// boat
	Transform motor;

	// FX
	GameObject FXjet;
	GameObject FXwake;

	ParticleAnimator FXwakeAnim;		
	ParticleAnimator FXjetAnim;
	
	/// <summary>
	/// Set in Start; when a boat sinks during a race it moves to the sinking spot.
	/// </summary>
	Vector3 homePos;		// where the boat should spawn if crashed

	[HideInInspector]
	public GatorHunting_Controller huntController;			// whole world controller
	
	/// <summary>
	/// Assigned by setPlayerBoat; boat 0 also drives the health bar, and AI code uses the ID to
	/// stagger nav resets and to ask for its trap and gator.
	/// </summary>
	int boatID = -1;
	AudioSource myMotorIdle;
	AudioSource myMotorRoar;
	
	GameObject raceGatorTarget;
	/// <summary>
	/// Seconds left on the red damage tint; Update restores white when it runs out.
	/// </summary>
	float redCounter;
	
	[HideInInspector]
	public Collision boatCollision;

	/// <summary>
	/// Seconds of unbroken contact; cleared when any contact ends.
	/// </summary>
	float stuckTimer;

	/// <summary>
	/// Seconds of scripted backing for a stuck AI boat, with its random side and direction.
	/// </summary>
	float backupTimer;
	bool backupLeft=true;
	bool backupForwards;

	int navCheckPointID = -1;
	int targetCheckpoint = -1;			// race checkpoint assignment
	int gatorTrapID = -1;					// hunt last assigned gator trap
	
	/// <summary>
	/// Current nav goal at water level; reused whenever the nav agent is reset.
	/// </summary>
	Vector3 myDestination;

	public bool OLD_STAT_SYSTEM = false;

	/// <summary>
	/// Order matters here: drag is cached before any early return, and a missing water object or
	/// MeshWave returns before m_Transform, storedWaterY and the child nodes are set, leaving later
	/// code without them.
	/// </summary>
	void Awake()
	{
		storeDrag = rigidbody.drag;
		storeAngDrag = rigidbody.angularDrag;

		if( GUI_Camera == null )
		{
			GameObject tmpGO = GameObject.Find("GUI Camera");
			
			if( tmpGO != null )
			{
				GUI_Camera = tmpGO.GetComponent<Camera>();
			}
		}
		
		if( player == true )
		{
			GameObject tmpGO = GameObject.Find("DualStick_Prefab");
			
			if( tmpGO != null )
			{
				guicontrols_dualstick = tmpGO.GetComponent<GUIControls_DualStick>();
			}
		}
		
		
		// The tagged SwampWater object supplies wave heights; its starting Y becomes storedWaterY,
		// the flat level used for nav targets, camera height and moving the water object.
		WaterObject = GameObject.FindGameObjectWithTag("SwampWater");
		
		if( WaterObject != null )
		{
			waterMesh = WaterObject.GetComponentInChildren<MeshWave>();
			if( waterMesh == null )
			{
				Debug.LogError("Error,  'WaterObject' is missing component MeshWave");
				return;
			}
		}
		else
		{
			Debug.LogError("Error, missing 'WaterObject' from scene");
			return;
		}
		
		m_Transform = transform;
		
		storedWaterY = WaterObject.transform.position.y;
		
		shooterNode = GameUtil.FindChildTransform(m_Transform, "shooter node");
		driverNode = GameUtil.FindChildTransform(m_Transform, "driver node");
		
		if (shooterNode != null)
		{
			shooterNode.localScale = new Vector3(1,1,1);
		}
		else
		{
			Debug.Log("Name is " + ((gameObject.transform.parent.gameObject).name));
		}


		if (driverNode != null)
		{
			driverNode.localScale = new Vector3(1,1,1);
		}
		else
		{
			Debug.Log("Name is " + ((gameObject.transform.parent.gameObject).name));

		}
		
		
		motor = GameUtil.FindChildTransform(m_Transform, "motor");
		
		
		// start in spawn point
		if( player == true )
		{
			// Player boats start at the SpawnPoint object's position; Start then stores this as
			// homePos.
			transform.position = GameObject.Find("SpawnPoint").transform.position;
		}
		
		// Setup Camera
		if( Main_Camera == null )
		{
			Main_Camera = Camera.mainCamera.transform;
		}
	}
	
	
	/// <summary>
	/// FX are created for every boat, fxOnly ones included, before the early return; the jet is
	/// parented to the motor, so it swings with the motor yaw set in floatMePhys.
	/// </summary>
	void Start()
	{		
		// FXjet
		FXjet = (GameObject)Instantiate(FXprefabMotorJet);
		FXjet.transform.parent = motor;
		FXjet.transform.localRotation = Quaternion.identity;
		FXjet.transform.localPosition = new Vector3(0,-0.1f, -0.1f);
		FXjetAnim = FXjet.GetComponent<ParticleAnimator>();

		// FXwake
		FXwake = (GameObject)Instantiate(FXprefabWake);
		FXwake.transform.parent = transform;
		FXwake.transform.localRotation = Quaternion.identity;
		FXwake.transform.localPosition = new Vector3(0,0.03f,0);
		FXwakeAnim = FXwake.GetComponent<ParticleAnimator>();

		// Health at this moment becomes the maximum, and the current position becomes the respawn
		// point.
		maxBoatHealth = boatHealth;
		homePos = m_Transform.position;
		
		if (fxOnly)
		{
			return;
		}

		// A boat with no gatorHuntManager in the scene destroys itself, since sound, respawn and
		// AI all go through huntController.
		GameObject tmpGO = GameObject.Find("gatorHuntManager");
		if( tmpGO == null )
		{
			Debug.LogError("missing HuntManager !!! deleting Gator");
			Destroy(gameObject);
			return;
		}
		
		huntController = tmpGO.GetComponent<GatorHunting_Controller>();
		
		if( huntController == null )
		{
			Debug.LogError("missing huntController from HuntManager object !!!");
			return;
		}
		
		// Clips set in the inspector win; otherwise the controller's shared motor sounds are used.
		if (sfx_motor_idle == null)
		{
			sfx_motor_idle = huntController.sound_motor_idle;
		}

		if (sfx_motor_roar == null)
		{
			sfx_motor_roar = huntController.sound_motor_roar;
		}
		
		
		if( player == true )
		{
			// Only a boat that is the player at Start gets looping idle and roar sources;
			// updateSound returns early on any other boat because these stay null.
			myMotorIdle = huntController.PlaySound(sfx_motor_idle, transform.position, 0.2f, 0, true, gameObject, 50).GetComponent<AudioSource>();
			myMotorRoar = huntController.PlaySound(sfx_motor_roar, transform.position, 0.2f, 0, true, gameObject, 50).GetComponent<AudioSource>();
			
			if (guicontrols_dualstick.Scale_Health != null)
			{
				guicontrols_dualstick.Scale_Health.SetHealth ( boatHealth / maxBoatHealth );
			}
		}
		
	}
	
	
	
	
	////////////////////////////////
	//	HEALTH RELATED STUFF
	
	void onDamageBoat(float damage)
	{		
		// Armor is a flat reduction per hit, floored at zero: damage 30 against armor 10 takes 20
		// health, and against armor 40 it takes none. Hits on an already sunk boat skip this block
		// but still flash red and refresh the bar.
		if (boatHealth > 0)
		{			
			float dmg = damage - (boatArmor );
			if (dmg < 0) dmg = 0;
			boatHealth -= dmg;

			if (boatHealth <= 0)
			{
				boatHealth = 0;
				Debug.Log("BOAT SUNK !");
				FXjet.particleEmitter.emit = false;
				

				// A racing boat respawns after 30% of the tweak time at the spot where it sank; a
				// hunting boat waits the full time and returns to homePos. A timer that is already
				// running is not restarted.
				if (huntController.RACING == true)
				{
					if (respawnTimer <= 0)
					{
						respawnTimer = (huntController.tweakRespawnBoatTime * 0.30f);
					}
		
					homePos = gameObject.transform.position;
				}
				else
				{
					if (respawnTimer <= 0)
					{
						respawnTimer = (huntController.tweakRespawnBoatTime);
					}	
				}
								
				huntController.OnBoatSunk(gameObject);
				
			}
			else
			{
				Debug.Log("BOAT DAMAGED! damage:" + dmg + "  ARM:" + (boatArmor) + "  HP:"+boatHealth);
			}

		}
		
		if (player == true || boatID == 0)
		{
			if (guicontrols_dualstick.Scale_Health != null)
			{
				guicontrols_dualstick.Scale_Health.SetHealth ( boatHealth / maxBoatHealth );
			}
		}

		// Every hit tints all boat materials red for half a second; Update turns them white again.
		redCounter = 0.5f;
		setBoatColor(Color.red);
				
	}
	
	
	/// <summary>
	/// The race AI in Update aims at this object while it is within about 7 units.
	/// </summary>
	public void setGatorTarget(GameObject targGator)
	{
		raceGatorTarget = targGator;
	}
	
	
	void setBoatColor(Color col)
	{
		// Finds the child named "boat" on each call and recolours every material on its renderer;
		// without that child nothing changes.
		Transform myBoat = GameUtil.FindChildTransform(transform, "boat");
		
		if (myBoat != null)
		{
			foreach(Material mat in myBoat.gameObject.renderer.materials)
			{
				mat.color = col;
			}
		}
		
	}



	void OnCollisionEnter(Collision col)
	{	
		// Collisions before Start has found the controller, and all collisions on fxOnly boats,
		// are ignored.
		if( huntController == null )
		{
			return;
		}
		
		boatCollision = col;
		
		// The struck object and its parents may handle onHitBoat; none are required to.
		col.collider.gameObject.SendMessageUpwards("onHitBoat", gameObject, SendMessageOptions.DontRequireReceiver);
		
		// play bang noises - random based on vel
		if (col.relativeVelocity.sqrMagnitude > 1)
		{
			// Impacts faster than 1 unit/s make a sound whose volume grows with speed up to full
			// at 10, so 5 units/s gives 0.5; that volume is then varied by up to 20% either way
			// and given a random pitch.
			float volMul = Mathf.Clamp01( col.relativeVelocity.magnitude * 0.1f ) ;
			float pitch = Random.Range(0.7f, 1.4f);
			volMul *= Random.Range(0.8f, 1.2f);

			GameObject cGO = col.collider.gameObject;
			// The sound is picked by the other collider's tag: another boat, a breakable, or land
			// for anything else.
			if (cGO.tag == "Boat")
			{
				huntController.PlaySound(huntController.sound_boatHitBoat, cGO.transform.position, pitch, volMul, false, null, 100);
			}
			else if (cGO.tag == "breakable")
			{
				huntController.PlaySound(huntController.sound_boatHitWood, cGO.transform.position, pitch, volMul, false, null, 100);
			}
			else  
			{
				huntController.PlaySound(huntController.sound_boatHitLand, cGO.transform.position, pitch, volMul, false, null, 100);
			}
		}
		
	}
	
	void OnCollisionExit(Collision col)
	{
		// Leaving any contact restarts the stuck clock.
		stuckTimer = 0;       
	}
		       
    void OnCollisionStay(Collision col)
    {
		// boatCollision is refreshed on every step of contact.
		boatCollision = col;

		col.collider.gameObject.SendMessageUpwards("onHitBoatStay", gameObject, SendMessageOptions.DontRequireReceiver);

		// boat stucker
		stuckTimer +=Time.deltaTime;
		// After 2.5 s of touching something, an AI boat gets 1.5 s of scripted backing, turning
		// left or right with even odds and going forward instead of in reverse one time in four.
		// The player's timer is not reset here.
		if (stuckTimer > 2.5f)
		{
			if (player == false)
			{
				stuckTimer = 0;
				backupTimer = 1.5f;
				
				if (Random.value < 0.5f)
				{
					backupLeft = true;
				}
				else
				{					
					backupLeft = false;
				}
								
				backupForwards = false;
				if (Random.value < 0.25f)
				{
					backupForwards = true;
				}
				
			}
		}
				
		
		// jump off ramp
		if (col.collider.gameObject.tag == "jumpramp" && inWater == false )
		{
			// jump off ramp			
			float jumpLimit = (11.0f + maxBoatSpd) * 0.5f;
			
			// A ramp only launches a boat that is clear of the water and slower than (11 +
			// maxBoatSpd) / 2, which is 8.5 for speed 6. The push points back along the ramp's
			// forward axis and slightly up, and bigJump makes the AI re-sync its nav agent after
			// landing.
			if (velMag < jumpLimit)
			{
				Transform ramp = (col.collider.gameObject).transform;
				Vector3 jumpVec = ((-ramp.forward * 0.7f) + (ramp.up * 0.2f));
				// The force scales with the step time, so the launch builds up over the steps
				// spent in contact.
				float jumpVal = Time.deltaTime * 1000.0f;
				rigidbody.AddForce (jumpVec * jumpVal);
				bigJump = true;
			}
		}	

    }




	/// <summary>
	/// Called by trigger. Give the pickups their boat effects according to their types
	/// Give score to the player
	/// </summary>
	
	public void gotPickup(pickupTypes pickupID)
	{
		// pickupID is from GatorHunting_Controller

		if( player == true)
		{
			// Scoring and pickup bookkeeping for the player go to the controller; the cases below
			// only cover effects on this boat.
			huntController.playerGotPickup(pickupID);
		}

		// check type
		switch (pickupID)
		{
			case pickupTypes.cash:
				break;

			case pickupTypes.xp:
				break;

			case pickupTypes.bigshot:
				break;

			case pickupTypes.noreload:
				break;

			case pickupTypes.repair:
				// Repair restores half of max health, capped: with max 100, health 80 becomes 100
				// and health 30 becomes 80.
				boatHealth += (maxBoatHealth * 0.50f);
				if (boatHealth > maxBoatHealth)
				{
					boatHealth = maxBoatHealth;
				}

				if(player==true )
				{
					if( guicontrols_dualstick.Scale_Health != null)
					{
						guicontrols_dualstick.Scale_Health.SetHealth ( boatHealth / maxBoatHealth );
					}
				}
				break;
				
			case pickupTypes.autoCrit:
				// Repeated crit and speed pickups restart their timers rather than adding to them.
				timerCrit = huntController.tweakTimerCrit;
				break;

			case pickupTypes.speedup:
				
				if ( huntController.RACING == true)
				{
					timerSpeedup = huntController.tweakTimerSpeedupRacing;
				}
				else
				{
					timerSpeedup = huntController.tweakTimerSpeedup;
				}
				break;

			default:
				break;
		}
	}
	
	public void setPlayerBoat(bool pl, int id)
	{
		// A boat becoming the player binds to the dual stick object if Awake did not, and passes
		// the GUI camera to it.
		if ((pl == true) && (guicontrols_dualstick == null))
		{
			GameObject tmpGO = GameObject.Find("DualStick_Prefab");
			
			if( tmpGO != null )
			{
				guicontrols_dualstick = tmpGO.GetComponent<GUIControls_DualStick>();
			}
			
			if( GUI_Camera != null)
			{
				guicontrols_dualstick.GUI_Camera = GUI_Camera;
			}
		}


		player = pl;
		boatID = id;
		// Every boat passed through here gets the PlayerBoat tag, AI boats included.
		tag = "PlayerBoat";

		// setup boat navigation
		if (pl == false)
		{
			// AI boats steer by chasing a separate NavMeshAgent object spawned at water level;
			// Update follows that agent rather than pathing the boat itself.
			if (huntController.prefabNavBot != null)
			{
				// spawning off the ground avoids bumpy collision detection downwards :)
				
				Vector3 pos = transform.position;
				pos.y = storedWaterY;

				GameObject newNav = (GameObject)Instantiate(huntController.prefabNavBot, pos, transform.rotation);
				newNav.name = "BOAT-NAVBOT-" + gameObject.name;
				
				// force back down
				newNav.transform.position = pos;
				navAgent = newNav.GetComponent<NavMeshAgent>();

				if (navAgent != null)
				{
					navAgent.speed = maxBoatSpd;
					
					// check for race or hunt
					Vector3 targetPos = m_Transform.position;
					
					// Racing sends the agent to the checkpoint after targetCheckpoint, starting
					// from -1; hunting asks the controller for a trap position from the boat's
					// position.
					if ( huntController.RACING == true)
					{
						// get checkpoint
						targetCheckpoint = huntController.GetAiNextCheckPoint(targetCheckpoint);
						
						targetPos = huntController.GetCheckPointPos(targetCheckpoint, true);
											
					}
					else
					{
						targetPos = huntController.GetAiRandomTrapPos( m_Transform.position );
					}
											
					// Every destination is flattened to the stored water level before it is given
					// to the agent.
					targetPos.y = storedWaterY;
					myDestination = targetPos;
					// go
					navAgent.SetDestination( targetPos );
				}
				
			}
		
						
			// race or hunt AI
			if ( huntController.RACING == true)
			{
				// The AI state is set even when no nav agent could be created.
				changeAiState(aiStates.racing);
			}
			else
			{			
				changeAiState(aiStates.moveToTrap);
			}
		}		
	}	
	
	
	/// <summary>
	/// The player path defers to resetStats; AI boats compute their stats here and then derive the
	/// base values that rubberBanding scales.
	/// </summary>
	public void SetupStats(int boatIX, string boatID, float skillAdd, float levelDiff)
    {
        Debug.Log("Creating Boat: boatIX = "+ boatIX +"   player="+player+"    Level Difficulty="+levelDiff);

		toolBoatIX = boatIX;
		toolBoatID = boatID;
		
		boatSkill = skillAdd + 1.0f;

				
        if (player == true )
        {
            resetStats();
        }
		else
		{
			if (OLD_STAT_SYSTEM == true)
			{
				// The old system copies boats[0] with a level boost capped at 0.08: levelDiff 0.5
				// gives 0.05, and with skillAdd 0 and a boats[0] speed of 6 the result is 6.3,
				// under the 8.1 cap.
				float inv = levelDiff * 0.1f;		// less power boosts, higher level is a little catchup, but not much
				inv = Mathf.Clamp(inv, 0.0f, 0.08f);
				
				boatSkill = skillAdd + inv + 1.0f;
				
				
				boatHealth = huntController.boats[0].boatHealth * boatSkill;
				boatArmor = huntController.boats[0].boatArmor * boatSkill;
				maxBoatSpd =  huntController.boats[0].maxBoatSpd * boatSkill;
				boatAccel =  huntController.boats[0].boatAccel * boatSkill;			
				boatTurnRate =  huntController.boats[0].boatTurnRate * boatSkill;
				
				if (maxBoatSpd > 8.10f)
				{
					maxBoatSpd = 8.10f;
				}
				// Below player level 3, AI boats are slower, half as sturdy, unarmoured and slower
				// to accelerate.
				if (PlayerInfo.Level < 3)
				{
					maxBoatSpd *= 0.8f;
					boatHealth *= 0.5f;
					boatArmor = 0;
					boatAccel *= 0.7f;
				}

			}
			else
			{
				boatSkill = skillAdd + 1.0f;			// the below now handles the level skill
				
				// Mathf.Lerp clamps levelDiff to 0..1. At levelDiff 0.5 and skillAdd 0 this gives
				// health 110, armor 5.5, speed 5.75, accel 1.2 and turn 0.925; below player level
				// 3 that becomes speed 5.175, health 55, armor 0 and accel 0.96.
				boatHealth =        Mathf.Lerp(40.0f, 180.0f, levelDiff ) * boatSkill;
				boatArmor =         Mathf.Lerp(1.00f,   10.0f, levelDiff ) * boatSkill;
				maxBoatSpd =    	Mathf.Lerp(3.5f,    8.0f, levelDiff  ) * boatSkill;
				boatAccel =    		Mathf.Lerp(0.8f, 	1.60f, levelDiff ) * boatSkill;
				boatTurnRate = 		Mathf.Lerp(0.75f, 	1.1f, levelDiff ) * boatSkill; // this does the turn rate at at angle value - the higher the tighter it turns

				if (PlayerInfo.Level < 3)
				{
					maxBoatSpd *= 0.90f;
					boatHealth *= 0.5f;
					boatArmor = 0;										
					boatAccel *= 0.8f;					
				}

			}

			// rubberBanding scales these by the skill: the stats as capped and eased above, at skill 1
			baseBoatAccel = boatAccel / boatSkill;
			baseBoatSpeed = maxBoatSpd / boatSkill;
		}
	
			
    }
	
	
	
	/// <summary>
	/// Skill moves by skillMod on each call and is clamped to 0.85–1.15, then speed and
	/// acceleration are rebuilt from the bases, so base speed 5 at skill 1.1 gives 5.5. Health,
	/// armor and turn rate are left alone.
	/// </summary>
	public void rubberBanding(float skillMod)
	{
		// let boat react to how well the player is doing ! :)
	
		if (player == true )
		{
			return;
		}

		boatSkill += skillMod;
		boatSkill = Mathf.Clamp(boatSkill, 0.85f, 1.15f);
		
		maxBoatSpd = baseBoatSpeed * boatSkill;
		boatAccel = baseBoatAccel * boatSkill;


	}
	
	
	/// <summary>
	/// Builds the player's stats from the store's base values for this boat plus purchased
	/// upgrades, publishes them in PlayerInfo.boatStats and applies them to this boat.
	/// </summary>
	void resetStats()
	{	
        if (toolBoatIX < 0 || toolBoatID == string.Empty)
        {
            return;
        }

        float[] nums = new float[5];

		string[] statsNames = new string[]{"Durability", "Armor", "Top Speed", "Acceleration", "Maneuverability"};
		string[] myBoatStats = new string[]{string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
		
		// Owned items map the boat ID to a comma-separated list of upgrade counts, in the same
		// order as statsNames.
		if( PlayerInfo.PlayerOwnedItems.ContainsKey (toolBoatID))
		{
		    myBoatStats = PlayerInfo.PlayerOwnedItems[toolBoatID].Split(","[0]);
		}
		else
		{
			Debug.Log (" PlayerOwnedItems does not contain any Upgrades for this boat ID :- " + toolBoatID);
		}

        // For example, a base Durability of 100 with a Durability Increase of 10 and an upgrade
        // count of 3 gives 130. Upgrades apply only when starting values exist and the first count
        // is non-empty.
        for (int i = 0; i < 5; i++) 
        {
            nums[i] = UTILITY.STRING_TO_FLOAT(PlayerInfo.StoreItems[0][toolBoatIX].stats[statsNames[i]]);
			
			// only upgrades for the player
			if ( player == true && PlayerInfo.Starting_Values.Count > 0)
			{
				if( myBoatStats[0] != string.Empty)
				{
					string statName = statsNames[i] + " Increase";
					float statIncrease = UTILITY.STRING_TO_FLOAT(PlayerInfo.Starting_Values[statName]);
					float numUpgrades = UTILITY.STRING_TO_INT(myBoatStats[i]);
					nums[i] += (statIncrease * numUpgrades);
				}
				else
				{
					Debug.Log ("can't find any upgrades to apply to this boat.");
				}
			}
        }
        // boatStats first gets the current field values, so if the store gives no positive
        // durability those values are published and the boat keeps its inspector stats.
        PlayerInfo.boatStats = new float[5];
        PlayerInfo.boatStats[0] = boatHealth;
        PlayerInfo.boatStats[1] = boatArmor;
        PlayerInfo.boatStats[2] = maxBoatSpd;
        PlayerInfo.boatStats[3] = boatAccel;
        PlayerInfo.boatStats[4] = boatTurnRate;
		
		

        if (nums[0] > 0f)
        {
            for (int i = 0; i < 5; i++)
            {
                PlayerInfo.boatStats[i] = nums[i];
            }
		
            // maxBoatHealth is replaced as well, so a later respawn refills to the upgraded value.
            boatHealth = maxBoatHealth = PlayerInfo.boatStats[0];
            boatArmor = PlayerInfo.boatStats[1];
            maxBoatSpd = PlayerInfo.boatStats[2];
            boatAccel = PlayerInfo.boatStats[3];
            boatTurnRate = PlayerInfo.boatStats[4];
        }
        if (player == true)
        {
            Debug.Log("boatStats :- " + PlayerInfo.boatStats[0] + "  " + PlayerInfo.boatStats[1] + "  " + PlayerInfo.boatStats[2] + "  " + PlayerInfo.boatStats[3] + "  " + PlayerInfo.boatStats[4]);
        }
    }
	
	
	/// <summary>
	/// Only moveToGator acts on entry, restarting the agent's path toward myDestination, which
	/// callers set beforehand; the other states just record the new value.
	/// </summary>
	void changeAiState(aiStates newState)
	{
		switch(newState)
		{
			case aiStates.moveToGator:
				navAgent.ResetPath();
				navAgent.SetDestination( myDestination);
				break;

			case aiStates.shootGator:
				break;

			case aiStates.collectGator:
				break;

			case aiStates.moveToTrap:
				break;
		}
	
		aiState = newState;
	}
	
	
	/// <summary>
	/// collectGator lasts a single Update, which moves straight on to moveToTrap.
	/// </summary>
	public void AiKilledGator()
	{
		// after killing a gator we need to find the next closest to collect and move to it
		changeAiState(aiStates.collectGator);
	}
	
	/// <summary>
	/// Manages the timers.
	/// </summary>
	
	void manageTimers()
	{
		// Timers are clamped at zero so that the > 0 checks elsewhere end when they expire.
		if (timerSpeedup > 0) 
		{
			timerSpeedup -= Time.deltaTime;

			if (timerSpeedup <= 0)
			{
				timerSpeedup = 0;
			}
		}
		
		if (timerCrit > 0) 
		{
			timerCrit -= Time.deltaTime;

			if (timerCrit <= 0)
			{
				timerCrit = 0;
			}
		}

		// Respawn fires once, on the frame the timer crosses zero. Races always respawn; a hunt
		// respawns only while hunt time remains, otherwise the boat stays sunk. A respawn restores
		// full health, an upright pose at homePos and zero velocity.
		if (respawnTimer > 0 )
		{
			respawnTimer -= Time.deltaTime;
			if (respawnTimer <= 0)
			{
				// check for respawn rules
				bool respawn = false;
				
				if (huntController.RACING == true)
				{
					respawn = true;
				}
				else
				{
					if (huntController.currHuntTime > 0)
					{
						respawn = true;
					}
				}
				
				
				if (respawn == true)
				{
					Debug.Log("Respawned Boat");
					boatHealth = maxBoatHealth;
					transform.rotation = Quaternion.identity;
					transform.position = homePos;
					rigidbody.velocity = Vector3.zero;
					rigidbody.rotation = Quaternion.identity;
					
					if (guicontrols_dualstick != null && guicontrols_dualstick.Scale_Health != null)
					{
						guicontrols_dualstick.Scale_Health.SetHealth ( boatHealth / maxBoatHealth );
					}
				}
			}

		}
		
	}
		
	/// <summary>
	/// Pausing freezes timers, FX, AI and animation; FixedUpdate stops as well.
	/// </summary>
	void Update()
	{
		// stop during ZOOM x :)
		if (PlayerInfo.PAUSED == true)
		{
			return;
		}
		
		if (redCounter > 0)
		{
			redCounter -= Time.deltaTime;
			if (redCounter <= 0)
			{
				setBoatColor(Color.white);
			}
		}
			
		manageTimers();
		
		// FX run before the fxOnly exit, so decorative boats still emit wake.
		upDateFX();
		
		
		if (fxOnly == true)
		{
			return;
		}
		
		// Player aim is the raw right stick while it is held; perfectAimTimer only counts down
		// here.
		if (player == true)
		{

			// shooting 
			if( guicontrols_dualstick.RIGHT_CONTROL == true)
			{
				shootVector = guicontrols_dualstick.Right_Direction;
				if (perfectAimTimer > 0)
				{
					perfectAimTimer -= Time.deltaTime;
				}
			}
			else
			{
				shootVector = Vector3.zero;
			}
		}
		else
		{
			// AI aim is cleared each frame and only set again by the race or shootGator code
			// below.
			shootVector = Vector3.zero;

			// AI
			if (navAgent)
			{

				// Navigation
				
				//	Vector from navmesh to boat
				Vector3 navVec = navAgent.transform.position - m_Transform.position;
				// The agent runs ahead as a lead and slows as the boat falls behind. navSpeedMul
				// maps a distance of 1..6 to 0..1, so at 1 unit the agent moves at 1.4 times the
				// larger of current and max speed, at 3.5 units at half that, and from 6 units it
				// stops and waits.
				float navDist = navVec.magnitude;
				
				// slow down when in approach
				float navSpeedMul = (Mathf.Clamp(navDist, 1, 6) - 1) * 0.2f;
				float maxSpd = Mathf.Max( velMag, maxBoatSpd) * 1.4f;
				navAgent.speed = Mathf.Lerp( 0, maxSpd, (1.0f - navSpeedMul));
				
				// Within 1 unit the previous steering direction is kept.
				if (navDist > 1.0f)
				{
					// navAgent
					Left_Direction = navVec.normalized;
					Left_Direction.y = 0;
				}

				// AI Stuck
				if (backupTimer > 0)
				{
					// While backing, forward mode replaces the input with a diagonal ahead of the
					// boat, and reverse mode subtracts a diagonal from the current direction,
					// pushing the boat backwards to one side. Either result is normalized.
					backupTimer -= Time.deltaTime;
					
					if (backupForwards == true)
					{
						if (backupLeft == true)
						{
							Left_Direction = m_Transform.forward - m_Transform.right * 0.4f;
						}
						else
						{
							Left_Direction = m_Transform.forward + m_Transform.right * 0.5f;
						}
						
					}
					else
					{
						if (backupLeft == true)
						{
							Left_Direction -= m_Transform.forward - m_Transform.right * 0.5f;
						}
						else
						{
							Left_Direction -= m_Transform.forward + m_Transform.right * 0.4f;					
						}
					}
										
					Left_Direction.Normalize();
				}

				// A boat that jumped and has landed again snaps its agent back at once.
				bool forceReset = false;
				
				if (bigJump == true && inWater == true)
				{
					forceReset = true;
				}
				
				// An agent more than 7 units away is teleported to the boat and re-pathed. Without
				// a forced reset this happens only when boatID & 3 equals Time.frameCount & 31,
				// which is once every 32 frames, and boats whose IDs differ mod 4 use different
				// frames.
				if (navDist > 7 || forceReset == true)
				{
					if ((forceReset == true)  ||  ((boatID&3) == (Time.frameCount&31)))
					{
						navAgent.transform.position = m_Transform.position;
						navAgent.ResetPath();
						navAgent.SetDestination( myDestination );
					}
					
					if (forceReset == true)
					{
						bigJump = false;
					}
				}

				
				// In a race, once the agent's path is done or has under 0.6 left, the boat moves
				// on to the next checkpoint if the destination is within 5 units of the agent on
				// the ground plane; otherwise it re-issues the same destination.
				if (huntController.RACING == true)
				{
					// RESET when close !!!

					if( (!navAgent.hasPath) || navAgent.remainingDistance < 0.6f)
					{

						Vector3 targetPos = myDestination;
						Vector3 checkVec = myDestination - navAgent.transform.position;
						checkVec.y = 0;
						float distCP = checkVec.magnitude;

						if ( distCP < 5)
						{
							// get checkpoint
							targetCheckpoint = huntController.GetAiNextCheckPoint(targetCheckpoint);
							targetPos = huntController.GetCheckPointPos(targetCheckpoint, true);
						}
												
						targetPos.y = storedWaterY;
						myDestination = targetPos;
						// go
						navAgent.SetDestination( targetPos );
					}
					
					// shooting
				
					if (raceGatorTarget != null)
					{
						// Race shooting only fires at a target within about 7.07 units (50
						// squared). The aim wobbles on two sine waves whose size drops with player
						// level, 0.30 minus 0.00666 per level with a floor of 0.10: level 10 gives
						// about 0.233, and level 31 and up gives 0.10.
						Vector3 shootVec = raceGatorTarget.transform.position - shooterCharacter.transform.position;
						shootVec.y = 0;
						if (shootVec.sqrMagnitude < 50)
						{
							shootVec.Normalize();
							
							// add waver
							float freq = Time.realtimeSinceStartup * 100;
							float amp = 0.30f;
							amp -= 0.0066600004f * PlayerInfo.Level;
							if (amp < 0.10f)  amp = 0.10f;

							shootVec.x += Mathf.Sin (freq) * amp;
							shootVec.z += Mathf.Sin (freq*1.1f) * amp;
							shootVec.Normalize();
							
							shootVector = shootVec;
						}
						else
						{
							shootVector = Vector3.zero;
						}
					}
					
					
				}
				else
				{
					// Hunt cycle: moveToTrap waits at a spot, baits a trap and, if a gator is
					// assigned, moves to it; moveToGator switches to shootGator when under 5 units
					// of path remain; shootGator fires while the controller still reports the same
					// gator and falls back to moveToTrap otherwise.
					switch (aiState)
					{
					case aiStates.moveToGator:
						
						// check distance
						if (navAgent.remainingDistance < 5.0f)
						{
							// change state
							changeAiState(aiStates.shootGator);
						}
						
						break;
										
					case aiStates.shootGator:
						
						// calc aim vector
						// check still my gator
						int myGatID = huntController.GetMyGator(boatID, 1.0f);
						
						// GetMyGator is called with 1.0 here and with 20.0 when the gator is
						// picked; a different or negative answer abandons the gator and clears
						// gatorTrapID.
						if (myGatID >= 0  && myGatID == gatorTrapID)
						{
							Vector3 shootVec = huntController.GetGatorPos(gatorTrapID) - shooterCharacter.transform.position;
							shootVec.y = 0;
							shootVec.Normalize();
							
							// add waver
							float freq = Time.realtimeSinceStartup * 100;
							float amp = 0.2f;
							shootVec.x += Mathf.Sin (freq) * amp;
							shootVec.z += Mathf.Sin (freq*1.1f) * amp;
							shootVec.Normalize();
							
							shootVector = shootVec;
						}
						else
						{
							// change state
							changeAiState(aiStates.moveToTrap);	
							gatorTrapID = -1;
						}
						
						break;
						
						
					case aiStates.collectGator:
						
						// check are we at/near gator
						changeAiState(aiStates.moveToTrap);
						break;
		
						
					case aiStates.moveToTrap:
					default:
						
						// v1 - go to random closest spot
						if( navAgent != null)
						{							
							// Arrival means under 1 unit of path is left. The first arrival frame
							// starts a 2 s wait, and when the wait runs out it resets to 0, so the
							// next arrival starts over.
							if (navAgent.remainingDistance < 1)
							{
								// arrived
								if (placeTrapTimer == 0)
								{
									// start timer
									placeTrapTimer = 2.0f;
								}							
								else if (placeTrapTimer > 0)
								{
									placeTrapTimer -=Time.deltaTime;
									if( placeTrapTimer <= 0 )
									{
										// set trap
										placeTrapTimer = 0;
										
										// place trap
										int trapID = -1;

										trapID = huntController.BaitNearFreeTrap(m_Transform.position, boatID);
										
										// turn towards trap
										gatorTrapID = huntController.GetMyGator(boatID,20.0f);
										
										if (gatorTrapID >= 0)
										{
											myDestination = huntController.GetTrapPos(gatorTrapID);
											changeAiState (aiStates.moveToGator);
											// This return skips updateAnims for the frame.
											return;
										}
										else
										{
											// move to random trap
											Vector3 targetPos = huntController.GetAiRandomTrapPos(m_Transform.position);
											
											targetPos.y = storedWaterY;
											myDestination = targetPos;
											// go
											navAgent.SetDestination( targetPos );
										}
									}
								}
							}
						}
						
						break;


					}
					
				}
			}
		}
		
		// updateAnims runs for player and AI boats alike.
		updateAnims();

	}
	
	
	/// <summary>
	/// Crossfades the motor loops by throttle and sets their pitch by speed. It runs from
	/// FixedUpdate, so both easings step with the physics time.
	/// </summary>
	void updateSound()
	{
		
		if( myMotorIdle == null )
		{
			return;
		}
				
		if( myMotorRoar == null )
		{
			return;
		}
		
		// lagThrust eases toward the drive input length; idle fades out and roar fades in as it
		// rises, each up to half the master volume, scaled by 0.6 for non-player boats.
		float curfra = Mathf.Clamp01(Left_Direction.magnitude);
		lagThrust = lagThrust + (curfra - lagThrust) * Time.deltaTime * 5;
		
		float volMul = 1.0f;
		
		if ( player == false )
		{
			volMul = 0.6f;
		}
		
		float mainvol = huntController.sound_volume;
		
		myMotorIdle.volume = mainvol * volMul * Mathf.Lerp(0, 0.5f, 1.0f - lagThrust);
		myMotorRoar.volume = mainvol * volMul * Mathf.Lerp(0, 0.50f, lagThrust);

		// Pitch follows speed, saturating at 10 units/s, with 20% more when airborne. Settled at 5
		// units/s in water, idle plays at pitch 2.0 and roar at 0.9.
		float speedMul =  Mathf.Clamp01(velMag * 0.1f);
		if (inWater == false)
		{
			speedMul *= 1.2f;
		}
		
		lagFreq = lagFreq + (speedMul - lagFreq) * Time.deltaTime * 5;

		myMotorIdle.pitch = Mathf.Lerp(1.0f, 3.0f, lagFreq);
		myMotorRoar.pitch = Mathf.Lerp(0.30f, 1.5f, lagFreq);

		// Both sources are moved to the boat each step.
		myMotorIdle.gameObject.transform.position = transform.position;
		myMotorRoar.gameObject.transform.position = transform.position;


	}
	
	/// <summary>
	/// Shooting runs after Update has set shootVector, and only while health is above zero.
	/// </summary>
	void LateUpdate()
	{
		if (fxOnly == false)
		{
			if (boatHealth > 0)
			{
				ShooterUpdate();
			}
		}


	}

	
	/// <summary>
	/// Wave height is sampled at the boat before each physics pass; MoveBoat and floatMePhys read
	/// it as currWaterY.
	/// </summary>
	void FixedUpdate()
	{
		// stop during ZOOM x :)
		if (PlayerInfo.PAUSED == true)
		{
			return;
		}
		
		if (fxOnly == false)
		{
			currWaterY = waterMesh.getWaveHeight(transform.position, true);
			
			MoveBoat();
			
			updateSound();
		}
		else
		{
			// FX-only boats are pinned 0.025 below the wave at their position and marked as in
			// water, so their wake keeps emitting.
			currWaterY = waterMesh.getWaveHeight(transform.position, true);			
			
			Vector3 pos = transform.position;
			pos.y =(currWaterY - 0.025f);
			transform.position = pos;
			inWater = true;
			
		}
	}
	
	
	/// <summary>
	/// Particles emit only in water, and the motor jet only while the boat is alive. Backward jet
	/// speed and particle size grow with speed, and size peaks at about 3.3 units/s; velMag 2 gives
	/// sizes 0.54 to 0.97. The wake drifts sideways with yaw rate.
	/// </summary>
	void upDateFX()
	{
		float angVel = rigidbody.angularVelocity.y ;
		
		if (inWater == true)
		{
			if (boatHealth > 0)
			{
				FXjet.particleEmitter.emit = true;
			}
			FXwake.particleEmitter.emit = true;

			
			Vector3 v3vel = FXjet.particleEmitter.localVelocity;
			v3vel.z = velMag * -0.2f;
			FXjet.particleEmitter.localVelocity = v3vel;
			
			float animMul = Mathf.Lerp(0.3f, 0.7f, velMag  * 0.30f);
			
			FXjet.particleEmitter.minSize = animMul;
			FXjet.particleEmitter.maxSize = animMul * 1.8f;
			
			v3vel = FXwake.particleEmitter.localVelocity;
			v3vel.z = velMag * 0.35f;
			v3vel.x = -velMag * angVel * 0.9f;
			FXwake.particleEmitter.localVelocity = v3vel;
			
			FXwakeAnim.sizeGrow = Mathf.Lerp(1.5f, 3.0f, velMag  * 0.30f);
			
			FXjetAnim.sizeGrow = Mathf.Lerp(2.0f, 4.0f, velMag  * 0.30f);
		}
		else
		{
			FXjet.particleEmitter.emit = false;
			FXwake.particleEmitter.emit = false;
		}
	}
	
	
	float animTimer = 0;
	animEvent animTimerAnim = animEvent.none;
	public void updateAnims()
	{
		// When a queued one-shot ends, a finished reload refills the clip and sets the next shot
		// to half the fire interval, and then the queued animation plays.
		if (animTimer > 0)
		{
			animTimer -= Time.deltaTime;
			if (animTimer < 0)
			{
				if (lastAnim == animEvent.reload)
				{
					bullets = clipSize;
					Next_Shot = rof * 0.5f;
				}
				
				animateBoat(animTimerAnim);
			}
		}
		
	}

	/// <summary>
	/// Counts loaded characters on the controller and starts the idle pose.
	/// </summary>
	public void onCharReady()
	{		
		huntController.LOADEDCHARACTERS ++;
		animateBoat(animEvent.idle);
	}
	
	bool setWeights = false;
	public void animateBoat(animEvent action)
	{
		// Nothing animates until gotPlayerManagers is set from outside. The PlayerManager on each
		// node is then fetched once and linked to this boat, and both are required.
		if (gotPlayerManagers == false)
		{
			return;		
		}

		
		if (driver == null)
		{
			driver = driverNode.gameObject.GetComponent<PlayerManager>();
			
			if (driver != null)
			{
				driver.GetMyChar(gameObject);
			}
		}
		
		if (shooter == null)
		{
			shooter = shooterNode.gameObject.GetComponent<PlayerManager>();
			
			if (shooter != null)
			{
				shooter.GetMyChar(gameObject);
			}
		}
		
		if (driver == null || shooter == null)
		{
			return;
		}
		
		
		// Once per boat, in scenes whose name contains Hunt_ or Race_, weight1 of every bone
		// weight on both characters' meshes is set to zero.
		if (setWeights == false)
		{
			setWeights = true;

			string level = Application.loadedLevelName;
			if (level.Contains("Hunt_") || level.Contains("Race_"))
			{
				MeshFilter mf;
				Mesh m;
				BoneWeight[] w;
				int n;
				
				// driver
				mf = driver.GetComponentInChildren<MeshFilter>();
				m = mf.mesh;
				w = m.boneWeights;
				n = w.Length;
				
				for (int i = 0; i < n; i++)
                {
                    w[i].weight1 = 0.0f;
                }
				m.boneWeights = w;
		
				// shooter
				mf = shooter.GetComponentInChildren<MeshFilter>();
				m = mf.mesh;
				w = m.boneWeights;
				n = w.Length;
				
				for (int i = 0; i < n; i++)
				{
					w[i].weight1 = 0.0f;
				}
				m.boneWeights = w;
			}
		}
		
		
		float myDuration = 0;
		
		switch (action)
		{
			
			// The shoot clip is stopped first so that each shot restarts it; after its length,
			// updateAnims returns the crew to idle.
			case animEvent.shoot:
				
				string shootAnim = "shooter_shoot";
				
				Animation anim = shooter.GetComponentInChildren<Animation>();
				anim.Stop(shootAnim);
				
				myDuration = shooter.Animate(shootAnim, WrapMode.Once, 0);

				animTimer = myDuration;
				animTimerAnim = animEvent.idle;
				
				break;
									
			case animEvent.aim:
				
				shooter.Animate ("shooter_idle1",WrapMode.ClampForever, 0.5f);
				
			break;
			
			
		case animEvent.reload:
								
				// Reload blends in over 0.3 s; when it ends, updateAnims refills the clip.
				myDuration = shooter.Animate("shooter_reload", WrapMode.Once, 0.3f);
				
				animTimer = myDuration;
				animTimerAnim = animEvent.idle;
				
				
				break;

			
			// Every other event falls through to the idle poses.
			case animEvent.idle:
			case animEvent.drive:
				
			case animEvent.cheer:
			case animEvent.fail:
		
			case animEvent.ShootAnims:
			default:

				PlayDriverIdle();

				break;
		}
				
		lastAnim = action;
		
	}
	
	
	/// <summary>
	/// The shooter gets the crouch idle and the driver the idle for driverAnimType;
	/// outboard_rear_right and outboard_rear_left both use the default clip.
	/// </summary>
	public void PlayDriverIdle()
	{
        if (shooter != null)
        {
	            shooter.Animate("shooter_crouch_idle", WrapMode.ClampForever, 0.5f);
        }
		
		if (driver != null)
		{
			
		
			string driverAnim = "boat1_driver_idle1";
		        		
		        		// switch boat types
		        		switch(driverAnimType)
			{
				case driverType.outboard_rear_right:
					driverAnim = "boat1_driver_idle1";
					break;
				
				case driverType.wheel_stand:
				case driverType.wheel_sit:
					driverAnim = "boat1_driver_idle_standFront";
					break;

				case driverType.outboard_side_left:
					driverAnim = "boat1_driver_idle_backSide";
					break;
				case driverType.fan_left:
					driverAnim = "boat1_driver_idle_fanBoat";
					break;
				default:
					break;
			}
			
			driver.Animate (driverAnim, WrapMode.ClampForever, 0.5f);
		}
	}
	
	
	/// <summary>
	/// Reads the equipped gun's stats from the store and applies those present, then mounts the gun
	/// prefab on the shooter's hand and builds the aim arc once.
	/// </summary>
	void setupGun()
	{
		// The equipped index counts from the end of the gun list: with 4 guns, an equipped value
		// of 0 selects item 3.
		int indx = (PlayerInfo.StoreItems[3].Count - 1) - UTILITY.STRING_TO_INT(PlayerInfo.PlayerEquippedItems[5]); 
		
		StoreItem storeItem = PlayerInfo.StoreItems[3][indx];

		m_Gun = new GunData();
		
		if (storeItem != null && storeItem.stats != null)
		{			
			// Damage is stored as "min:max"; an invalid range falls back to 30 and leaves
			// bulletDamage unchanged, while a valid one fires at the maximum.
			if (storeItem.stats.ContainsKey("Damage") && storeItem.stats["Damage"].Split(":"[0]).Length > 1)
			{
				m_Gun.Damage_Min = UTILITY.STRING_TO_FLOAT(storeItem.stats["Damage"].Split(":"[0])[0]);
				m_Gun.Damage_Max = UTILITY.STRING_TO_FLOAT(storeItem.stats["Damage"].Split(":"[0])[1]);
				if(	m_Gun.Damage_Min <= 0 || m_Gun.Damage_Max < m_Gun.Damage_Min || m_Gun.Damage_Max <= 0)
				{
					Debug.Log ("WARNING, m_Gun.Damage = 0, using default");
					m_Gun.Damage_Min = m_Gun.Damage_Max = 30;
					// hack fix to force 30
				}
				else
				{
					bulletDamage = m_Gun.Damage_Max;
				}
			}
			if (storeItem.stats.ContainsKey("Critical Chance"))
			{
				m_Gun.Critical_Chance = UTILITY.STRING_TO_FLOAT(storeItem.stats["Critical Chance"]);
				gunCritChance = m_Gun.Critical_Chance;
			}
			if (storeItem.stats.ContainsKey("Bullet Speed"))
			{
				m_Gun.Bullet_Speed = UTILITY.STRING_TO_FLOAT(storeItem.stats["Bullet Speed"]);
				GunSpeed = m_Gun.Bullet_Speed;
			}
			if (storeItem.stats.ContainsKey("Range"))
			{
				m_Gun.Range = UTILITY.STRING_TO_FLOAT(storeItem.stats["Range"]);
				gunRange = m_Gun.Range;
			}
			if (storeItem.stats.ContainsKey("Clip Size"))
			{
				m_Gun.Clip_Size = UTILITY.STRING_TO_FLOAT(storeItem.stats["Clip Size"]);
				clipSize = (int)m_Gun.Clip_Size;
			}
			if (storeItem.stats.ContainsKey("Rate Of Fire"))
			{
				m_Gun.Rate_Of_Fire = UTILITY.STRING_TO_FLOAT(storeItem.stats["Rate Of Fire"]);
				rof = m_Gun.Rate_Of_Fire; 
			}		
		}
		
		if (player == true)
		{
			string infoStr =string.Empty;
			
			infoStr +=  "GUN";
			infoStr += ", m_Gun.Damage = " + bulletDamage;			
			infoStr += ", gunCritChance = " + gunCritChance;
			infoStr += ", GunSpeed = " + GunSpeed;			
			infoStr += ", gunRange = " + gunRange;			
			infoStr += ", clipSize = " + clipSize;
			infoStr += ", rof = " + rof;
			Debug.Log(infoStr);
		}		
						
		
		// The prefab is loaded from Resources under guns/; if none loads, the assignedGun already
		// set is used.
		string GunName = string.Empty;		
		if (storeItem.stats.ContainsKey("Prefab"))
		{
			GunName = storeItem.stats["Prefab"];
		}

		// Mounting needs the hand bone; without it the method returns before creating the gun, so
		// ShooterUpdate calls it again on the next frame.
		shooterHand = GameUtil.FindChildTransform(shooterCharacter.transform, "Bip01 R Finger0");
		if (shooterHand == null )
		{
			Debug.Log("cant find shooter's hand 'Bip01 R Hand'");
			return;
		}

        if (GunName != string.Empty)
        {            
            string gunPath = "guns/" + GunName;
            GameObject prefab = (GameObject)Resources.Load(gunPath);

            if (prefab != null)
            {
                assignedGun = prefab;
            }
        }
		
		gun = (GameObject)Instantiate(assignedGun, shooterHand.position, Quaternion.identity);
		gun.transform.parent = shooterHand;
		gun.transform.localRotation = Quaternion.Euler(0,0,0);
		gun.transform.localPosition = new Vector3(0,0.01f,0.01f);
		
		
		// Aimer Arc
		if (aimArc == null)
		{
			if( huntController.prefabAimerArc != null )
			{
				aimArc = (GameObject)Instantiate(huntController.prefabAimerArc, shooter.transform.position, Quaternion.identity);
			}
			
			// The arc is parented to the shooter, raised 0.4 and hidden until aiming; its vertices
			// are copied so they can be rewritten.
			if( aimArc != null )
			{
				aimArc.transform.parent = shooter.transform;
				aimArc.transform.localPosition = new Vector3(0,0.4f,0);
				aimArc.transform.localRotation = Quaternion.identity;
			
				aimMeshFilter = aimArc.GetComponent<MeshFilter>();
				Mesh m = aimMeshFilter.mesh;
				
				arcMesh = m.vertices;
				
				aimArc.renderer.enabled = false;
			}
		}

		
		
	}
	
	
	/// <summary>
	/// Aim request: the raw right stick for the player, a wavering ground-plane direction to the
	/// target for AI; lengths below about 0.17 (squared 0.03) count as not aiming.
	/// </summary>
	Vector3 shootVector;
	Transform shooterHand;
	GameObject shooterCharacter;
	float perfectAimTimer;
	/// <summary>
	/// Two-second wait at a trap spot before baiting; 0 means no wait is running.
	/// </summary>
	float placeTrapTimer;
	
	/// <summary>
	/// Eased throttle and pitch values for updateSound, each moving toward its target at a rate of
	/// 5 per second.
	/// </summary>
	float lagThrust;
	float lagFreq = 0.1f;
	Vector3 smoothVel = Vector3.zero;
	
	GunData m_Gun;   
	GameObject gun;
	
	
	//Boat Aimer
	GameObject aimArc;
	/// <summary>
	/// Working copy of the aim arc mesh vertices; ShooterUpdate rewrites the first four.
	/// </summary>
	Vector3[] arcMesh;
	MeshFilter aimMeshFilter;
	
	/// <summary>
	/// Used by setupGun when the store item names no prefab that Resources can load; ShooterUpdate
	/// only sets up a gun once this is non-null.
	/// </summary>
	[HideInInspector]
	public GameObject assignedGun = null;
	
	/// <summary>
	/// Each LateUpdate this sets up the gun once it can, draws the aim arc, reloads on an empty
	/// clip, turns the shooter back to the bow when not aiming, and otherwise aims and fires on the
	/// rof timer.
	/// </summary>
	void ShooterUpdate()
	{
		// While no gun exists, the shooter's character is fetched and setupGun is retried every
		// frame once assignedGun is set.
		if (gun == null )
		{
			if( shooter != null)
			{
				if (shooterCharacter == null)
				{
					shooterCharacter = shooter.getCharacter();
				}
				
				if (shooterCharacter == null)
				{
					return;
				}
				
				
				if (assignedGun != null)
	            {
				    setupGun();
				}
			
			}
			
		}

		
		
		if (player == true && aimArc != null)
		{
			// The arc hides when not aiming or when the last action is none through reload. Range
			// is 70% of gun range, at most 3, and the half-width is range/2 times the share of rof
			// still to wait: range 3, rof 1.5 and Next_Shot 0.75 give 0.75, closing to a line as
			// the shot comes due.
			if ( shootVector.sqrMagnitude < 0.03f || lastAnim <= animEvent.reload)
			{
				aimArc.renderer.enabled = false;
			}
			else
			{
				aimArc.renderer.enabled = true;
				
				float range = gunRange * 0.7f;
				range = Mathf.Min(range, 3.0f);
				
				float shotReady = Mathf.Clamp01(Next_Shot / rof);
				
				float middle = range * 0.5f * shotReady;
				
				Vector3 fwVec = Vector3.forward;
				fwVec.y = 0;
				fwVec.Normalize();
				Vector3 sideVec = Vector3.zero;
				sideVec.x = fwVec.z;
				sideVec.z = -fwVec.x;
				
				// Vertices 0 and 2 sit at the shooter and 1 and 3 at range ahead, either side of
				// the centre line; the arc mesh needs at least four vertices.
				arcMesh[0] = Vector3.zero;
				arcMesh[1] = ((fwVec * range) + (sideVec * middle));
			
				arcMesh[2] = Vector3.zero;
				arcMesh[3] = ((fwVec * range) - (sideVec * middle));

				aimMeshFilter.mesh.vertices = arcMesh;
				
			}
			
			
			
		}
				
		// At this point Right_Direction still holds the previous pass's aim, so the shooter node
		// turns to last frame's direction.
		Right_Direction = Right_Direction.normalized * GunSpeed;
		
		
		// gun to follow stick
		// shooter to follow direction
		
		Vector3 pos = transform.position;
		Quaternion gunFacing = Quaternion.identity;
	
		if (shooterNode != null && shootVector.sqrMagnitude >= 0.03f)
		{
			shooterNode.rotation = Quaternion.LookRotation(Right_Direction.normalized);
			pos = shooterNode.position;
			gunFacing = shooterNode.rotation;
		}
		
		// An empty clip starts one reload, with sound, and blocks shooting until updateAnims
		// refills it.
		if (bullets < 1)
		{
			if (lastAnim != animEvent.reload)
			{			
				if( shooterCharacter != null)
				{
					huntController.PlaySound(huntController.sound_reloadGun, shooterCharacter.transform.position, 1, 1, false, null, 1);
				}
				
				animateBoat(animEvent.reload);
			}
			return;
		}
	
		
		
		if (shootVector.sqrMagnitude < 0.03f)
		{
			// not shooting
			
			if (shooterNode != null)
			{
				// When not aiming, the shooter turns back toward the bow. Within about 89 degrees
				// (a difference of unit vectors under 1.4) it blends directly; beyond that it
				// rotates along its right axis, with the side chosen by the sign of the cross
				// product.
				Vector3 vec = m_Transform.forward - shooterNode.forward;
				
				if (vec.magnitude < 1.4f)
				{
					shooterNode.forward += vec * Time.deltaTime * 4.0f;
				}
				else
				{
					Vector3 fwd1 = m_Transform.forward;
					Vector3 fwd2 = shooterNode.forward;
					Vector3 rgt2 = shooterNode.right;
					fwd1.y = 0;
					fwd2.y = 0;
					fwd1.Normalize();
					fwd2.Normalize();
					
					float leftVal = (Vector3.Cross(fwd2, fwd1)).y;
					shooterNode.forward += rgt2 * leftVal * Time.deltaTime * 4.0f;

				}
			}

			
			if (lastAnim != animEvent.idle)
			{
				animateBoat(animEvent.idle);
			}
			// Holding Next_Shot at rof means a full interval passes between starting to aim and
			// the first shot.
			Next_Shot = rof;
			return;
		}

		
		
		Right_Direction = shootVector;
		
		if(player == true )
		{
			// The stick is rotated 45 degrees onto the ground plane and scaled by about 0.707, so
			// stick up (0,1) becomes (0.5, 0, 0.5). AI vectors are already on the ground plane.
			Right_Direction = new Vector3(
				Right_Direction.x * 0.5f + Right_Direction.y * 0.5f,
				0,
				Right_Direction.x * -0.5f + Right_Direction.y * 0.5f);
		}
		
		
		if (Right_Direction == Vector3.zero)
		{
			if ( lastAnim > animEvent.ShootAnims && lastAnim != animEvent.idle)
			{
				animateBoat(animEvent.idle);
			}
			Next_Shot = rof;
			return;
		}
		
		// Coming from the idle-type actions, the shooter switches to the aim pose.
		if ( lastAnim < animEvent.ShootAnims && lastAnim != animEvent.aim)
		{			
			animateBoat(animEvent.aim);
		}
		
		
		// gun rotation		
		Vector3 gunDir = (shooterNode.right);
		gunDir.y = 0;
		gunDir.Normalize();
		
		if (gun != null)
		{
			gun.transform.forward = gunDir;
		}
		
		
		if (Next_Shot > 0)
		{
			Next_Shot -= Time.deltaTime;
		}
		
		// Shooting
		if ((Next_Shot <= 0) && (bullets > 0))
		{
			// Player bullets refill at once while the controller's no-reload timer runs.
			bullets --;
			
			// no reload pickup refills the clip
			if (bullets < 1)
			{
				if (player == true)
				{
					if (huntController.timerNoReload > 0 )
					{
						bullets = clipSize;					
					}
				}
			}
			
			Next_Shot = rof;
			
			// Bullets start 0.4 above the shooter node, or at the gun muzzle if a gun is mounted.
			pos.y = pos.y + 0.4f;
			
			if (gun != null)
			{
				gunScript g = gun.GetComponent<gunScript>();
				g.onFire();
				pos = g.getMuzzlePos();		
			}			
			
			float dmg = bulletDamage;
			
			if ( player == true && huntController.timerBigShot > 0)
			{
				dmg *= 2;
			}
			
			GameObject b = Instantiate(huntController.Bullet_Prefabs[Gun], pos, gunFacing) as GameObject;	
			Bullet sc = b.GetComponent<Bullet>();
			bool crit = false;
			
			// Crit is rolled on each shot, and the player's autoCrit timer forces it.
			if (Random.value * 100 < gunCritChance)
			{
				crit = true;
			}
			
			if (player == true && timerCrit > 0)
			{
				crit = true;
			}
			
			// The bullet gets the current aim direction, gun range, the water mesh, damage, the
			// crit flag and whether it belongs to the player.
			sc.Shoot(Right_Direction, gunRange, 15, waterMesh, dmg, crit, player);
			
			float mypitch = Random.Range(0.90f, 1.10f);
			huntController.PlaySound(huntController.sound_shootGun[0], pos, mypitch, 1.0f, false, null, 1);
			
			animateBoat(animEvent.shoot);
			
		}
		
	}
	
	
	/// <summary>
	/// This is where we update the boat position
	/// </summary>
	
	private void MoveBoat()
	{
		
		// get input
		if (boatHealth > 0 && race_finished == false && engineOn == true)
		{
			// Input is read only while the boat is alive, still racing and has its engine on; the
			// stick gets the same 45 degree mapping as aiming.
			if (player == true)
			{
				// use vector, then rotate to boat and camera angle			
				
				Left_Direction = guicontrols_dualstick.Left_Direction;
				Left_Direction = new Vector3(
					Left_Direction.x * 0.5f + Left_Direction.y * 0.5f,
					0,
					Left_Direction.x * -0.5f + Left_Direction.y * 0.5f
				);
	
				
				// DEBUGGER - keyboard driving
				// use camera forward as boat directions
				Vector3 camVec = Main_Camera.forward;
				camVec.y = 0;
				camVec.Normalize();
				
				// On the keyboard, A and D replace the input with camera left or right, and W and
				// S add or subtract camera forward on the ground plane.
				if (Input.GetKey (KeyCode.A))
				{
					Left_Direction = -Main_Camera.right;					
				}
				
				if (Input.GetKey (KeyCode.D))
				{
					Left_Direction = Main_Camera.right;
				}
				if (Input.GetKey (KeyCode.W))
				{
					Left_Direction += camVec;
					Left_Direction.Normalize();
				}
				if (Input.GetKey (KeyCode.S))
				{
					Left_Direction -= camVec;
					Left_Direction.Normalize();
				}
			}
		
			// speed it up :)
			Left_Direction = Left_Direction * 3.0f;
			// Input is tripled and then capped at length 1, so a third of stick travel already
			// gives full thrust; 0.2 becomes 0.6.
			if (Left_Direction.sqrMagnitude > 1)
			{
				Left_Direction = Left_Direction.normalized;
			}
			
			// Last_Direction eases toward the input at a rate of 5 per second; floatMePhys steers
			// by it, while thrust uses Left_Direction directly.
			Last_Direction =  Vector3.Lerp (Last_Direction, Left_Direction, Time.deltaTime*5);
			
		}
		
		
		if (boatHealth <= 0 || race_finished == true || engineOn == false)
		{
			// When sunk, finished or with the engine off, all drive input is cleared and the boat
			// coasts.
			Last_Direction = Left_Direction = Vector3.zero;
		}
		
		
		// FIGHTBACK FORCE AREA //

		Vector3 moveVec = Left_Direction;
		moveVec.y = 0;
		
		if (moveVec.sqrMagnitude > 0.03f)
		{
			float moveDot = Vector3.Dot(moveVec, rigidbody.transform.forward);			
			
			if (moveVec.sqrMagnitude > 0.03f)
			{
				float moveACC = boatAccel;
				
				// Speed caps above 4 are compressed to 0.4 × cap + 2.4, so 6 becomes 4.8 and 8
				// becomes 5.6. A speed pickup averages the cap with tweakSpeedupSpeed.
				float maxSpeed = maxBoatSpd;			
				if( maxSpeed > 4.0f )
				{
					maxSpeed = maxSpeed * 0.4f + 2.4f;
				}
				
				// Speed Boost
				if (timerSpeedup > 0)
				{
					maxSpeed = (huntController.tweakSpeedupSpeed * 0.5f) + (maxSpeed * 0.5f);
				}
					
				Vector3 velVec = rigidbody.velocity;
				
				// At or above the cap no thrust is added, but the boat is not braked.
				if (velVec.sqrMagnitude > maxSpeed * maxSpeed)
				{
					moveACC = 0;
				}
				
				
				
				// Thrust pushes only along the boat's flat heading, scaled by how far the input
				// points that way. With full input, cap 4.8, step 0.02, forceMul 30 and accel 0.8,
				// straight ahead in water gives 4.608; reversing or being airborne halves it.
				float moveSpd = 2.0f * moveVec.magnitude * (maxSpeed) * Time.deltaTime * phys_forceMul * moveACC;
		
				// when not in water turbo only slows down downwards
				if ( moveDot < 0 || inWater == false)
				{
					moveSpd *= moveDot * 0.5f;
				}
				else
				{
					moveSpd *= moveDot;
				}				
			
				Vector3 boatDir = rigidbody.transform.forward;
				boatDir.y = 0;
				boatDir = boatDir.normalized;
			
				rigidbody.AddForce(moveSpd * boatDir);
			}
		}		

		//////////////////////////////
		// FLOAT ME ! ///
		floatMePhys();
		
		
		// CAMERA - attach
		if (player==true)
		{
			// The camera follows the boat plus its offset, leading by the eased velocity times
			// lookAhead; with camYstable its height is locked to the stored water level instead of
			// following the boat.
			smoothVel = smoothVel + (((rigidbody.velocity) - smoothVel) * Time.deltaTime * 5.0f);

			Vector3 vel = smoothVel  * lookAhead;
			vel.y = 0;
			
			if (camYstable == false)
			{
				Main_Camera.position = m_Transform.position  + huntController.Camera_Offset + vel;
			}
			else
			{
				Vector3 locPos = m_Transform.position  + huntController.Camera_Offset + vel;
				locPos.y = storedWaterY + huntController.Camera_Offset.y;
								
				Main_Camera.position = locPos;
			}
			
			
			// boatMove exposes the eased drive direction.
			boatMove = Last_Direction;
			
			// moves nice could use lerp
			Vector3 locPos2 = m_Transform.position + waterOffset;
			locPos2.y = storedWaterY; 	// force to water height as waves could lift the boat off the water slighly
			// The water object follows the player on the ground plane, shifted by waterOffset.
			WaterObject.transform.position = locPos2;
		}
		
	}
	
	
	void floatMePhys()
	{

		// Replaces Unity gravity with a float model: the boat's height over the wave gives rayDif,
		// which blends gravity, buoyancy and vertical damping, and then righting, lean and turn
		// forces are added.
		Vector3 pos = transform.position;

		velMag = rigidbody.velocity.magnitude;
		
		// force physics downwards so wave model works instead of regular phys engine
	 	rigidbody.useGravity = false;
		
		// physics
		float forceAmt = 0;		
		
		// dont go under wave	- shift up if needbe
		float bottomY = pos.y + 0.1f;
		float diffSeaBottom = bottomY - currWaterY;
		// If pos.y + 0.1 falls under the wave, the boat is lifted so it sits no deeper than 0.1
		// below the surface.
		if (diffSeaBottom < 0)
		{		
			pos.y -= diffSeaBottom;
			transform.position = pos;
		}
		
		/// MORE PLANE SIMISH ///
		
		// calc the boat movement control stuff

		float yOffsetMul = 0.1f;
		float yOffsetMax = 0.05f;
		
		// rayDif is the height above a float line in units of float radius, clamped to 0..1. With
		// the defaults at rest the line sits 0.025 below the wave, so a boat level with the wave
		// gets 0.5; speed raises the line by up to 0.05, which lowers rayDif and adds lift.
		float velOfs = yOffset + Mathf.Clamp(velMag * yOffsetMul, 0, yOffsetMax);
		float rayDif = (( pos.y - (myFloatRadius + velOfs))) - currWaterY;	

		rayDif /= myFloatRadius;
		rayDif = Mathf.Clamp(rayDif, 0.0f, 1.0f);
		
		bool newWater = false;
		// Any rayDif under 1 counts as in water.
		if (rayDif < 1.0f)
		{
			newWater = true;
		}
		
		Vector3 vel = rigidbody.velocity;
		
		// At rayDif 0.5 and step 0.02, gravity adds -2.94 and buoyancy +3.15, less a damping of
		// 1.5 × vel.y × blended drag. At rayDif 0, fully submerged, only full buoyancy applies.
		if (rayDif > 0)
		{
			forceAmt += ( phys_forceMul * phys_myGrav) * rayDif  * Time.deltaTime; 
			forceAmt += ( phys_forceMul * phys_myBuoy) * (1-rayDif) * buoyancy * Time.deltaTime;
			
			float dragY = Mathf.Lerp(phys_DragYwater, phys_DragYair, rayDif);
			
			forceAmt -= (0.1f * rayDif) * vel.y * dragY  * phys_forceMul;
			
		}
		else
		{
			forceAmt += phys_forceMul * phys_myBuoy * buoyancy * Time.deltaTime;
		}
		
		// splash on 0 water
		if (inWater != newWater)
		{
			// change
			inWater = newWater;

			// Touching down sets landed and, above 1 unit/s, triggers the large ripple and plop
			// effects.
			if (newWater == true )
			{
				landed = true;
				
				// force wakes
				if (velMag > 1)
				{
					waterMesh.fxRippleLarge(transform.position);
					waterMesh.fxPlopLarge(transform.position);
				}
				
				vel.y *= 0.7f;
			}
			else
			{
				landed = false;
			}
		}
		
		Vector3 torqVec = Vector3.zero;

		// Bobbing adds a sine force on each step in water, with amplitude yBobSize × forceMul,
		// which is 4.5 with the defaults.
		if (newWater == true)
		{
			// bob it up and down per config settings
			float bob = Mathf.Sin(Time.time * yBobFreq) * yBobSize * phys_forceMul;
			forceAmt += bob;
		}
		
		/// TORQUE
      	
		float diff = 0;
		// For turning, the signed flat angle from heading to eased input, positive to the right,
		// is clamped to ±boatTurnRate (15% more for AI) and multiplied by phys_torqueMul to give
		// yaw torque. A 90 degree right input at turn rate 1 gives 10 before the in-water scaling
		// below.
		if (Last_Direction.sqrMagnitude > 0.1f)
		{
			// apply it
	        Vector3 lookVec = transform.forward;
	        Vector3 inVec = Last_Direction.normalized;

			lookVec.y = 0;
			inVec.y = 0;

			lookVec = lookVec.normalized;
			inVec = inVec.normalized;
			
			diff = Vector3.Angle(lookVec, inVec);
			diff *= Mathf.Sign(Vector3.Cross(lookVec, inVec).y);

			float maxTurnRate = boatTurnRate;
			if (player == false)
			{
				maxTurnRate *= 1.15f;
			}
			
			diff = Mathf.Clamp(diff, -maxTurnRate, maxTurnRate);

			torqVec += Vector3.up * diff * (1.0f) * phys_torqueMul;
	
		}
        		
		if (motor != null)
		{
			// The motor model yaws opposite to the boat's spin at 10 degrees per rad/s, limited to
			// 50.
			float angVel = -Mathf.Clamp(rigidbody.angularVelocity.y * 10, -50, 50);

			motor.localRotation = Quaternion.Euler(0, angVel, 0);
		}
		
		// The righting force acts one unit above the centre and pulls the boat's up axis toward
		// world up; a sunk boat is pulled toward a down-and-left tilt instead, which turns it
		// over. It works at half strength in the air.
		Vector3 paramVec = (Vector3.up - rigidbody.transform.up);
		
		// force y up when dead !
		if (boatHealth <= 0)
		{
			paramVec = -(Vector3.up + (Vector3.right * 0.25f)).normalized - rigidbody.transform.up;
		}
		
		if (inWater == true)
		{
			paramVec *= flattenForce * Time.deltaTime * phys_forceMul;
		}
		else
		{
			paramVec *= 0.5f * flattenForce * Time.deltaTime * phys_forceMul;
		}
		
		// lean on bank turns
		paramVec += transform.right * rigidbody.angularVelocity.y * velMag * turnLeanForce * Time.deltaTime * phys_forceMul;
		// lean the boat over the front
		paramVec -= transform.forward * Left_Direction.magnitude * noseUpForce * Time.deltaTime * phys_forceMul;
		
		// The lean and nose-up pushes act at the same point: sideways with yaw rate times speed,
		// and backwards with input strength, so the bow lifts under throttle.
		rigidbody.AddForceAtPosition(paramVec, transform.position + transform.up);	

		if (forceAmt != 0)
		{
			// lift or ground the boat in the water

			rigidbody.AddForce(0, forceAmt, 0);
		}
		
		// In water a live boat uses its stored drags and can turn, while a sunk boat gets heavy
		// drag (10 linear, 20 angular) to stop it. In the air the drags are halved and no turn
		// torque applies.
		if (inWater == true)
		{			
			rigidbody.drag = storeDrag;
			if (boatHealth > 0)
			{
				rigidbody.angularDrag = storeAngDrag;
			}
			else
			{
				rigidbody.angularDrag = 20;
				rigidbody.drag = 10;
			}
			
			if (torqVec.sqrMagnitude > 0)
			{
				// turn the boat
				torqVec = torqVec * Time.deltaTime * phys_torqueMul;
				rigidbody.AddRelativeTorque(torqVec);
			}
		}
		else
		{
			rigidbody.drag = storeDrag * 0.5f;
			rigidbody.angularDrag = storeAngDrag * 0.5f;
		}
	}
	
}
