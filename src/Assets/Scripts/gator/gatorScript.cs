/*
 * Drives one swamp alligator as a timed state machine. Awake snaps it to the water plane and
 * enters startState, Start links it to the hunt manager and its target boat, and each Update keeps
 * it on the wave surface, measures the boat's distance and moves it according to the current
 * state. changeGatorState stores a state, a follow-up state and a timer, and playGatorAnim may
 * replace that timer with the clip length. When the timer expires, Update passes the follow-up
 * back in, and pickRandom or pickActive there draw a weighted random state. onHitBoat,
 * onHitBoatStay and OnGetShot exchange damage and raise events through doEvent that cut states
 * short.
 */
using UnityEngine;

public class gatorScript : MonoBehaviour {

    /// <summary>
    /// Events raised by contacts, bullets and the boat entering the home area; doEvent turns each
    /// one into a state change or a shortened timer.
    /// </summary>
    public enum gatorEvents {
        hitBoat,
        boatEnteredArea,
        gotShot,
    }


    /// <summary>
    /// pickRandom and pickActive are resolved by changeGatorState before being stored, so the state
    /// field never holds them; pickActive draws only from the attack-oriented list.
    /// </summary>
    public enum gatorStates {
        pickRandom,
        pickActive,

        idle,
        submerge_down,
        submerge_roam,
        submerge_up,
        submergingForever,
        chargeBoat,
        fleeBoat,
        aproachBoat,
        tailThrash,
        deathspin,
        biteAttack,
        powerSlash, 

        roam,
        gotShot,
        died,

    };

    public bool TWK_AI_STATSooooooooooooo;


    /// <summary>
    /// Starting hit points outside racing; in racing Start gives every gator 1 instead, so one shot
    /// that gets through the armor kills it.
    /// </summary>
    public float twk_health = 50;
    public float twk_armor = 2;

    public float twk_speed = 1;
    public float twk_turn = 2;

    /// <summary>
    /// Relative weights used by getRandomGatorState: a state's chance is its weight divided by the
    /// sum of the weights in the list for the current situation.
    /// </summary>
    public float twk_idle_weight = 1f;
    public float twk_roam_weight = 1f;
    public float twk_flee_weight = 1f;
    public float twk_approach_weight = 1f;
    public float twk_bite_weight = 1f;
    public float twk_thrash_weight = 1f;
    public float twk_roll_weight = 1f;
    public float twk_submerge_weight = 1f;
    public float twk_charge_weight = 1f;
    public float twk_powerSlap_weight = 1f;

    /// <summary>
    /// Damage per hit is keyed by the clip playing at contact: swim_fast (charge and flee), thrash
    /// (deathspin and powerSlash), and the bite and tail clips; onHitBoat2 scales it by damageMul.
    /// </summary>
    public float twk_damage_charge = 40f;
    public float twk_damage_thrash = 25f;
    public float twk_damage_bite = 15f;
    public float twk_damage_tail = 20f;

    /// <summary>
    /// Trophy values; Start rolls the weight as an integer from min up to but excluding max
    /// (400..499 by default) and the length as a float between the length bounds.
    /// </summary>
    public int twk_stat_dollars = 100;
    public int twk_stat_xp = 25;
    public int twk_stat_weight_min = 400;
    public int twk_stat_weight_max = 500;
    public int twk_stat_length_min = 7;
    public int twk_stat_length_max = 8;
    public bool TWK_DAMAGE_STATSooooooooooo;
    /// <summary>
    /// Probability from 0 to 1, compared against Random.value in onHitBoat2; when the roll falls
    /// below it the boat takes double damage.
    /// </summary>
    public float twk_crit_chance;
    public bool TWK_OTHER_STATSoooooooooooo;
    /// <summary>
    /// Multiplies every movement step in moveTo.
    /// </summary>
    [HideInInspector]
    public float slowSpdMul = 1;
    /// <summary>
    /// Multiplies all damage dealt to a boat.
    /// </summary>
    [HideInInspector]
    public float damageMul = 1;

    /// <summary>
    /// Radius of the roaming circle around homePos; Update also counts the boat as in the home area
    /// within homeRad + boatRad.
    /// </summary>
    [HideInInspector]
    public float homeRad = 2.5f;

    public GameObject GatorStats_Prefab;
    public bool END_OF_TWEAKSoooooooooooo;





    /// <summary>
    /// Written only by changeGatorState; Update reads it every frame to pick the movement branch.
    /// </summary>
    [HideInInspector]
    public gatorStates state = gatorStates.idle;
    /// <summary>
    /// State entered from Awake.
    /// </summary>
    public gatorStates startState = gatorStates.idle;

    /// <summary>
    /// Forward speed, eased toward each state's target speed rather than set outright.
    /// </summary>
    private float currSpd = 0;

    /// <summary>
    /// Clip last started by playGatorAnim; onHitBoat2 looks up the damage by this name.
    /// </summary>
    private string currAnim = string.Empty;




    [HideInInspector]
    public int twk_stat_weight;
    [HideInInspector]
    public float twk_stat_length;

    [HideInInspector]
    public float health;

    /// <summary>
    /// Flat XZ distance to the target boat, recomputed every Update.
    /// </summary>
    private float boatRange = 1000;
    /// <summary>
    /// Attack radius: a boat closer than this sets boatInAttackRange.
    /// </summary>
    private float boatRad = 1.5f;

    /// <summary>
    /// Roam center with y on the water plane, taken from the spawn point in Awake or set by
    /// setHome.
    /// </summary>
    [HideInInspector]
    public Vector3 homePos;


    private GameObject myBoatObj;
    private Boat_Controller myBoat;

    /// <summary>
    /// Assigned in Start, so it is still null while Awake runs the first changeGatorState; that is
    /// why the sound calls there check it.
    /// </summary>
    private GatorHunting_Controller huntController;


    private GameObject WaterObject;
    private MeshWave waterMesh;

    /// <summary>
    /// Point moveTo steers at; Vector3.zero marks that none has been drawn yet.
    /// </summary>
    private Vector3 roamTarget;
    /// <summary>
    /// Seconds left before Update calls changeGatorState with stateNext; setting it to 0.001 forces
    /// the change on the next frame.
    /// </summary>
    private float stateTime = 0;
    /// <summary>
    /// Depth below the wave surface: 0 at the surface, up to 0.5 when submerged and up to 1 while
    /// dead.
    /// </summary>
    private float sinkY = 0;
    /// <summary>
    /// State to enter when stateTime runs out; may be pickRandom or pickActive.
    /// </summary>
    private gatorStates stateNext;

    private Transform m_transform;
    private Transform m_head;
    private Transform m_tail;

    /// <summary>
    /// Seconds until a dead gator revives; only racing ever sets it, so outside racing a killed
    /// gator stays dead.
    /// </summary>
    private float respawnTimer;



    /// <summary>
    /// True while the boat is within homeRad + boatRad; its change from false to true raises
    /// boatEnteredArea.
    /// </summary>
    private bool boatInHomeRadius = false;
    /// <summary>
    /// True while the boat is within boatRad; getRandomGatorState then offers the close-range
    /// attack list.
    /// </summary>
    [HideInInspector]
    public bool boatInAttackRange = false;



    void Awake () {
        // Setup Basic Stuff
        WaterObject = GameObject.FindGameObjectWithTag("SwampWater");
        if (WaterObject != null) {
            // The MeshWave under the water object supplies the wave heights and the ripple and
            // splash effects used by Update and doFX.
            waterMesh = WaterObject.GetComponentInChildren<MeshWave>();
            if (waterMesh == null) {
                Debug.LogError("Error,  'WaterObject' is missing component MeshWave");
                return;
            }
        }
        else {
            Debug.LogError("Error, missing 'WaterObject' from scene");
            return;
        }

        m_head = GameUtil.FindChildTransform(this.transform, "jaw");
        m_tail = GameUtil.FindChildTransform(this.transform, "tail4");
        homePos = this.transform.position;

        // The spawn height is replaced by the water plane's y, so homePos and every roam target
        // lie on the water surface.
        homePos.y = WaterObject.transform.position.y;

        this.transform.position = homePos;
        // Zero is the marker that tells the roam branch to draw a first target.
        roamTarget = Vector3.zero;
        // Runs before Start has found huntController, so this first state plays no sound.
        changeGatorState(startState);

    }



    void Start () {
        // The manager is found by object name; without it or its controller the gator removes
        // itself.
        GameObject huntManager = GameObject.Find("gatorHuntManager");
        if (huntManager == null) {
            Debug.LogError("missing HuntManager !!! deleting Gator");
            Destroy(this.gameObject);
            return;
        }
        huntController = huntManager.GetComponent<GatorHunting_Controller>();
        if (huntController == null) {
            Debug.LogError("missing huntController from HuntManager object !!!");
            Destroy(this.gameObject);
            return;
        }
        this.transform.position = homePos;

        m_transform = this.transform;

        //-------------

        if (null == myBoatObj) {
            // Asks the manager for a target only when setTarget has not already set one; with none
            // found the method returns early and skips the health and size setup below.
            myBoatObj = huntController.getMyHunter(this.gameObject);
            if (null == myBoatObj) {
                Debug.Log("warning!, gator doesn't have a Hunter, use setTarget() ");
                return;
            }
            myBoat = myBoatObj.GetComponent<Boat_Controller>();
        }

        // In racing every gator gets 1 hit point.
        if (huntController.RACING) {
            health = 1;
        }
        else {
            health = twk_health;
        }

        // Unity's integer Random.Range excludes the max, while the float overload used for length
        // can return either bound.
        twk_stat_weight = Random.Range(twk_stat_weight_min, twk_stat_weight_max);
        twk_stat_length = Random.Range((float)twk_stat_length_min, (float)twk_stat_length_max);
    }







    //----------------------------------------------------------------------

    public void onHitBoat( GameObject boat ) {
        // First contact: initialHit lets even non-attack clips deal ramming damage.
        onHitBoat2(boat, true);
    }

    /// <summary>
    /// Ongoing contact: without an attack clip this deals damage only in racing.
    /// </summary>
    public void onHitBoatStay(GameObject boat) {
        onHitBoat2(boat, false);
    }

    private void onHitBoat2 (GameObject boat , bool initialHit) {

        // In racing the colliding boat becomes this gator's target and is told to target it back,
        // so whichever racer bumps the gator takes it over.
        if (huntController.RACING) {
            boat.GetComponent<Boat_Controller>().setGatorTarget(this.gameObject);
            myBoatObj = boat;
        }

        // currAnimHit limits damage to one hit per clip: it is set after the first contact and
        // cleared only when playGatorAnim starts the next clip.
        if (!currAnimHit) {
            float val = 0;
       
            switch (currAnim) {

                // swim_fast plays in both chargeBoat and fleeBoat, so both deal charge damage.
                case "swim_fast":
                    val = twk_damage_charge;
                    break;

                case "thrash":
                    val = twk_damage_thrash;
                    break;

                case "bite1":
                case "bite2":
                case "bite3":
                    val = twk_damage_bite;
                    break;

                case "tail_attack1":
                case "tail_attack2":
                case "tail_attack3":
                    val = twk_damage_tail;
                    break;


                default:
                    // Ramming damage grows with player level: at PlayerInfo.Level 9 it is 5 + 3 =
                    // 8 before damageMul.
                    if (huntController.RACING || initialHit) {
                        //normal - not animating hit, rear boat basicly
                        val = 5;
                        val += PlayerInfo.Level / 3;
                    }
                    break;
            }

            // Damage reaches the boat through SendMessage("onDamageBoat"). With damageMul 1, a
            // bite sends 15, or 30 when Random.value is below twk_crit_chance.
            if (val > 0) {
                if (Random.value < twk_crit_chance) {
                    Debug.Log("gator Damaged Boat for :" + val * damageMul);
                    boat.SendMessage("onDamageBoat", val * 2 * damageMul);
                }
                else {
                    Debug.Log("gator CRITICAL Damaged Boat for :" + val * damageMul);
                    boat.SendMessage("onDamageBoat", val * damageMul);
                }
            }

            if (!currAnimHit) {
                // The hitBoat event lets doEvent end a roam, charge, approach or flee state on the
                // next frame.
                doEvent(gatorEvents.hitBoat);
                currAnimHit = true;
            }
        }
    }


    //----------------------------------------------------------------------


    public void OnGetShot(GameObject bullet) {
        // A dead gator ignores bullets, so it cannot be killed or rewarded twice.
        if (health <= 0) {
            return;
        }
        // Any hit brings the gator back to the surface.
        sinkY = 0;
        Bullet bul = bullet.GetComponent<Bullet>();
        float val = bul.bulletDamage;
        Debug.Log("bulletDamage" + bul.bulletDamage + " GatorArmor:" + twk_armor);

        // A headshot doubles the damage and otherwise a critical multiplies it by 1.5. Armor is
        // subtracted afterwards, with a floor of 0, and a deathspin halves the rest. For example,
        // 10 damage as a headshot against armor 2 gives 18, or 9 during a deathspin.
        if (bul.headShot) {
            val *= 2f;
        }
        else if (bul.critical) {
            val *= 1.5f;
        }
        val -= twk_armor;
        if (val < 0) {
            val = 0;
        }

        if (state == gatorStates.deathspin) {
            val *= 0.5f;
        }

        health -= val;
        Debug.Log("gator damaged:" + val + " HP:" + health);

        if (health <= 0) {
            changeGatorState(gatorStates.died);
            // In racing only the player's bullets pay out: the cash reward is shown, added to the
            // result total and kill count, and copied into the player's score slot. Any racing
            // kill then schedules a revival 30 to 240 seconds later.
            if (huntController.RACING) {
                if (bul.playerBullet) {
                    huntController.ShowFloatUp("$" + huntController.tweakRaceGatorCash, m_transform.position);
                    huntController.huntResultCash[0] += huntController.tweakRaceGatorCash;
                    huntController.huntResultNumGators++;
                    huntController.PlaySound(huntController.sound_kaChing, 1f);
                    PlayerInfo.Scores[PlayerInfo.MyPlace] = huntController.huntResultCash[0];
                }
                respawnTimer = Random.Range(30f, 240f);
            }
            else {
                // Outside racing, a kill by an AI hunter is reported to its boat controller.
                if (!myBoat.player) {
                    myBoat.AiKilledGator();
                }
            }
        }
        else {
            // A surviving gator plays the hit reaction and then switches to an attack-oriented
            // state.
            doEvent(gatorEvents.gotShot);
        }


    }



    //----------------------------------------------------------------------
    void doEvent( gatorEvents evt) {
        // Events are ignored once dead, so none of them can pull a gator out of died.
        if (health <= 0) {
            return;
        }
        switch (evt) {

            case gatorEvents.gotShot:
                changeGatorState(gatorStates.gotShot);
                break;

            case gatorEvents.hitBoat:
                // A stateTime of 0.001 makes Update end the state next frame and enter stateNext;
                // a fleeing gator instead dives, with a 1% chance per hit.
                if (state == gatorStates.fleeBoat) {
                    if (Random.value < 0.01f) {
                        stateNext = gatorStates.submerge_down; 
                    }
                    stateTime = 0.001f;
                }
                if (state == gatorStates.roam) {
                    stateTime = 0.001f;
                }
                if (state == gatorStates.chargeBoat) {
                    stateTime = 0.001f;
                }
                if (state == gatorStates.aproachBoat) {
                    stateTime = 0.001f;
                }
                // The integer Random.Range(0,2) picks voice clip 0 or 1.
                huntController.PlaySound(huntController.sound_gator_voice[Random.Range(0,2)], this.transform.position, 1f , 0.8f, false, null, 500);
                break;

            case gatorEvents.boatEnteredArea:
                if (health > 0) {
                    if (null != myBoatObj) {
                        // Only a boat entering faster than 2.5 units per second provokes a
                        // reaction: half the time a deathspin, otherwise an attack-oriented state.
                        if (myBoatObj.rigidbody.velocity.magnitude > 2.5f) {
                            if (Random.value < 0.5f) {
                                changeGatorState(gatorStates.deathspin);
                            }
                            else {
                                changeGatorState(getRandomGatorState(true));
                            }
                            huntController.PlaySound(huntController.sound_gator_voice[Random.Range(0, 2)], this.transform.position, 1f, 0.8f, false, null, 500);
                        }
                    }
                }
                break;
        }
    }

    //----------------------------------------------------------------------

    void getNewRoamTarget() {
        if (homeRad == 0) {
            Debug.Log("Warning! gator Home Radius is 0, defaulting to 1.5");
            homeRad = 2.5f;
        }
        // Draws a uniform angle and a radius between 0 and homeRad around homePos, keeping
        // homePos.y; a uniform radius puts more targets near the center than a uniform spread over
        // the area would.
        roamTarget = homePos;

        float ang = Random.Range(0f, Mathf.PI * 2f);
        float rad = Random.Range(0, homeRad);

        roamTarget.x += Mathf.Sin(ang) * rad;
        roamTarget.z += Mathf.Cos(ang) * rad;
    }


    /// <summary>
    /// forward 1 places the effect at the jaw and -1 at the tail. Any other value, or a missing
    /// bone, puts it at a random point within 0.6 × scale along the body's forward axis.
    /// </summary>
    public void doFX( bool splash , bool ripple, int forward) {

        float del = 0.6f * this.transform.localScale.x;

        Vector3 popPos;
        if ((forward == 1) && (null != m_head)) {
            popPos = m_head.position;
        } else if ((forward == -1) && (null != m_tail)) {
            popPos = m_tail.position;
        }
        else {
            popPos = this.transform.position + (this.transform.forward * Random.Range(-del, del));
        }
        if (ripple) {
            waterMesh.fxRippleSmall(popPos);
        }
        if (splash) {
            waterMesh.fxPlopSmall(popPos);
        }
    }




    /// <summary>
    /// Turns flat toward roamTarget, or away from it when reverse, and moves along the new facing;
    /// it returns the XZ distance measured before moving.
    /// </summary>
    private float moveTo( bool reverse) {
        float dist = 0;

        // A per-frame chance of deltaTime × 3 gives about three head ripples per second at any
        // frame rate.
        if (Random.value < Time.deltaTime*3) {
            doFX(false, true, 1);
        }

        Vector3 targ = roamTarget - m_transform.position;
        targ.y = 0;
        dist = targ.magnitude;
        targ.Normalize();

        // Lerping the facing by twk_turn × deltaTime turns through a fraction of the remaining
        // angle each frame: a turn value of 2 at 50 fps covers 4% of it.
        float delta = twk_turn * Time.deltaTime;

        if (reverse) {
            m_transform.forward = Vector3.Lerp(m_transform.forward, -targ, delta);
        }
        else {
            m_transform.forward = Vector3.Lerp(m_transform.forward, targ, delta);
        }
        m_transform.Translate(m_transform.forward * slowSpdMul * currSpd * Time.deltaTime, Space.World);
        return dist;
    }



    //----------------------------------------------------------------------

    void Update () {

        //--- stick to wave crests
        Vector3 pos = this.transform.position;
        // The gator rides the wave height at its position, sitting 0.01 below it plus sinkY
        // deeper.
        float waveY = waterMesh.getWaveHeight(pos, true);
        pos.y = (waveY - 0.01f)- sinkY;
        this.transform.position = pos;


        //set boat range indicators
        Vector3 dif = myBoatObj.transform.position - this.transform.position ;
        dif.y = 0;
        // Height is ignored. With homeRad 2.5 and boatRad 1.5, the boat is in the home area within
        // 4 units and in attack range within 1.5.
        boatRange = dif.magnitude;

        if (boatRange < (homeRad + boatRad)) {
            // boatEnteredArea fires only on the frame the boat crosses in, not while it stays.
            if (!boatInHomeRadius) {
                //just entered home area
                doEvent(gatorEvents.boatEnteredArea);
            }
            boatInHomeRadius = true;
            if (boatRange < boatRad) {
                boatInAttackRange = true;
            } else {
                boatInAttackRange = false;
            }
        }
        else {
            boatInHomeRadius = false;   
            boatInAttackRange = false;  //outside outer homeBoundry
        }


        //------------
        stateTime -= Time.deltaTime;
        // When the timer lapses the stored follow-up starts; pickRandom or pickActive there draws
        // a fresh state.
        if (stateTime <= 0) {
            changeGatorState(stateNext);
        }


        bool outSideHome = false;
        Vector3 dif2 = m_transform.position - homePos;
        // Comparing squared distances avoids a square root.
        if (dif2.sqrMagnitude > homeRad * homeRad) {
            outSideHome = true;
        }

        switch (state) {
            case gatorStates.idle:
                // A random ripple about 0.95 times per second.
                if (Random.value < Time.deltaTime * 0.95f) {
                    doFX(false, true, 0);
                }
                break;
            case gatorStates.submerge_roam:
            case gatorStates.roam:
                // A zero roamTarget is the unset marker from Awake.
                if (roamTarget.sqrMagnitude <= 0.05) {
                    getNewRoamTarget();
                }
                float targSpd = twk_speed;
                if (outSideHome) {
                    // Outside the home circle the target speed drops to 20%, and a new target
                    // inside the circle is drawn every frame, so the gator turns back slowly.
                    targSpd *= 0.2f;
                }
                // Eases the speed: each frame closes 5 × deltaTime of the gap, about 10% at 50
                // fps.
                currSpd += ((targSpd - currSpd) * 5f * Time.deltaTime);
                
                float d4 = moveTo(false);
                // A target reached within 0.15 units is replaced.
                if ((d4 <0.15f) || outSideHome) {
                    getNewRoamTarget();
                }
                break;

            case gatorStates.aproachBoat:
                // Heads at the boat at 1.5× speed and falls back to roam once the gator leaves
                // home or the boat leaves the home area.
                roamTarget = myBoatObj.transform.position;
                currSpd += (((twk_speed * 1.5f) - currSpd) * 4f * Time.deltaTime);
                moveTo(false);
                if ((outSideHome) || (!boatInHomeRadius)) {
                    changeGatorState(gatorStates.roam);
                }
                break;

            case gatorStates.gotShot:
                break;

            case gatorStates.powerSlash:
            case gatorStates.tailThrash:
            case gatorStates.biteAttack:

                // Attack states creep toward the boat at 0.7× speed while splashing at the body,
                // jaw and tail. They end on the clip-length timer or when either the gator or the
                // boat leaves the home area.
                roamTarget = myBoatObj.transform.position;
                currSpd += (((0.7f * twk_speed) - currSpd) * 4f * Time.deltaTime);
                moveTo(false);
                if ((outSideHome) || (!boatInHomeRadius)) {
                    changeGatorState(gatorStates.roam);
                }
                if (Random.value < Time.deltaTime * 4f) {
                    doFX(true, true, 0);
                }
                if (Random.value < Time.deltaTime * 6) {
                    doFX(true, false, 1);
                }
                if (Random.value < Time.deltaTime * 6) {
                    doFX(true, false, -1);
                }

                break;


            case gatorStates.fleeBoat:
                // The flee target lies on the home circle at 95% of its radius, on the side of
                // homePos away from the boat.
                Vector3 dif3 = homePos - myBoatObj.transform.position;
                Vector3 dif4 = dif3.normalized * homeRad * 0.95f;

                roamTarget = homePos + dif4;
                currSpd += (((1.0f * twk_speed) - currSpd) * 4f * Time.deltaTime);
                moveTo( false );
                break;


            case gatorStates.chargeBoat:
                // Charges at 2.5× speed with a faster ease (6 × deltaTime) and heavy splashing,
                // giving up if either the gator or the boat leaves the home area.
                roamTarget = myBoatObj.transform.position;
                currSpd += (((2.5f * twk_speed) - currSpd) * 6f * Time.deltaTime);
                moveTo(false);
                if (Random.value < Time.deltaTime * 10f) {
                    doFX(true, true, 0);
                }
                if ((outSideHome) || (!boatInHomeRadius)) {
                    changeGatorState(gatorStates.roam);
                }
                break;

            case gatorStates.deathspin:
                // Rolls around the body's forward axis at 3 radians per second; changeGatorState
                // stands it upright again when the state ends.
                float ang1 = Time.deltaTime * 3f;
                base.transform.RotateAroundLocal(m_transform.forward, ang1);
                if (Random.value < Time.deltaTime * 4f) {
                    doFX(false, true, 0);
                }
                if (Random.value < Time.deltaTime * 10f) {
                    doFX(true, false, 0);
                }
                break;


            case gatorStates.died:
                // The corpse rolls at 0.5 radians per second until its up vector's y reaches -0.3,
                // close to belly up.
                float ang2 = Time.deltaTime * 0.5f;
                if (base.transform.up.y > -0.3f) {
                    base.transform.RotateAroundLocal(m_transform.forward, ang2);
                }
                // While a revival is pending the corpse sinks 0.03 per second toward 1. When the
                // timer expires the gator revives with 1 HP, upright, colliders on, and rises from
                // 1 unit down through submerge_up.
                if (respawnTimer > 0) {
                    if (sinkY < 1f) {
                        sinkY += 0.03f*Time.deltaTime; 
                    }
                    respawnTimer -= Time.deltaTime;
                    if (respawnTimer <= 0) {
                        respawnTimer = 0;
                        health = 1f;
                        base.transform.up = Vector3.up;
                        Collider[] cols = this.gameObject.GetComponentsInChildren<Collider>();
                        for (int i = 0; i < cols.Length; i++) {
                            cols[i].enabled = true;
                        }
                        sinkY = 1;
                        changeGatorState(gatorStates.submerge_up);
                    }
                }
                break;


            case gatorStates.submerge_down:
                // Splashes at the tail, body and jaw only while still near the surface.
                if (sinkY < 0.2f) {
                    doFX(true, true, -1);
                    doFX(true, true, 0);
                    doFX(true, true, 1);
                }
                if (sinkY < 0.5f) {
                    // Sinks 2 units per second, so reaching 0.5 takes about 0.25 s; it then forces
                    // the timer to expire and moves on to submerge_roam early.
                    sinkY += (Time.deltaTime * 2f);
                }
                else {
                    stateTime = 0.001f;
                }
                break;

            case gatorStates.submerge_up:
                if (Random.value < Time.deltaTime * 3) {
                    doFX(false, true, 1);
                }
                if (sinkY > 0f) {
                    // Rises 0.1 per second, about 5 s from 0.5 or 10 s from a revival depth of 1,
                    // then ends the state.
                    sinkY -= (Time.deltaTime * 0.1f);
                }
                else {
                    stateTime = 0.001f;
                }
                break;
        }
	}

    //--------------------------
    //----------------------------


    public void changeGatorState( gatorStates newState) {
        // Defaults: a 5-second timer, no clip timing, and a random draw as the follow-up.
        float nextTime = 5f;
        bool animTime = false;
        gatorStates nextState = gatorStates.pickRandom;

        switch (state) {
            // Leaving a deathspin resets the roll, so the next state starts upright.
            case gatorStates.deathspin:
                base.transform.up = Vector3.up;
                break;
        }

        // pickRandom draws from the list for the current boat distance and pickActive from the
        // attack list; either way, the follow-up is another random draw.
        if (newState == gatorStates.pickRandom) {
           newState = getRandomGatorState(false);
           nextState = gatorStates.pickRandom;
        }
        else if (newState == gatorStates.pickActive) {
            newState = getRandomGatorState(true);
            nextState = gatorStates.pickRandom;
        }


        switch (newState) {
            case gatorStates.idle:
                // Idle's follow-up is drawn now, using the boat flags at entry rather than when
                // idle ends.
                nextState = getRandomGatorState(false);
                nextTime = 5f;
                break;


            case gatorStates.deathspin:
                // A deathspin always ends in roam after 2 to 5 seconds.
                nextState = gatorStates.roam;
                nextTime = Random.Range(2f,5f);
                if (huntController != null) {
                    huntController.PlaySound(huntController.sound_gator_voice[Random.Range(0, 2)], this.transform.position, 1f, 0.8f, false, null, 500);
                }
                break;
            
            case gatorStates.roam:
                nextState = gatorStates.pickRandom;
                nextTime = Random.Range(4f, 7f);
                break;


            case gatorStates.tailThrash:
                nextState = gatorStates.pickRandom;
                // animTime makes playGatorAnim replace the 5-second timer with the chosen clip's
                // length; without an Animation component the 5 seconds stand.
                animTime = true;
                if (huntController != null) {
                    huntController.PlaySound(huntController.sound_gator_voice[Random.Range(0, 2)], this.transform.position, 1f, 0.8f, false, null, 500);
                }
                break;

            case gatorStates.powerSlash:
                nextState = gatorStates.pickRandom;
                animTime = true;
                if (huntController != null) {
                    huntController.PlaySound(huntController.sound_gator_voice[Random.Range(0, 2)], this.transform.position, 1f, 0.8f, false, null, 500);
                }
                break;
          
            case gatorStates.biteAttack:
                nextState = gatorStates.pickRandom;
                animTime = true;
                break;


            case gatorStates.submerge_down:
                // Submerging runs as a chain: down for 1 to 3 s (or sooner once 0.5 deep),
                // underwater roam for 1 to 4 s, then a rise capped at 10 s.
                nextState = gatorStates.submerge_roam;
                nextTime = Random.Range(1f, 3f);
                break;

            case gatorStates.submerge_roam:
                nextState = gatorStates.submerge_up;
                nextTime = Random.Range(1f, 4f);
                break;

            case gatorStates.submerge_up:
                nextState = gatorStates.pickRandom;
                nextTime = 10f;
                break;

 
            case gatorStates.gotShot:
                // Lasts the length of the gethit clip, then forces an attack-oriented state.
                nextState = gatorStates.pickActive;
                animTime = true;
                if (huntController != null) {
                    huntController.PlaySound(huntController.sound_gator_shot, this.transform.position, 1f, 0.8f, false, null, 500);
                }
                break;


            case gatorStates.fleeBoat:
                nextState = gatorStates.pickRandom;
                animTime = false;
                break;


            case gatorStates.died:
                // Disabling every child collider stops further contacts and bullets; playGatorAnim
                // then pins the timer so the state never lapses.
                Collider[] cols = this.gameObject.GetComponentsInChildren<Collider>();
                for (int i = 0; i < cols.Length; i++) {
                    cols[i].enabled = false;
                }
                if (huntController != null) {
                    huntController.PlaySound(huntController.sound_gator_shot, this.transform.position, 1f, 0.8f, false, null, 500);
                }
                break;

            // chargeBoat, aproachBoat and submergingForever land here: they get 5 seconds and a
            // follow-up drawn now.
            default:
                nextTime = 5f; 
                nextState = getRandomGatorState(false); 
                break;
        }


        // playGatorAnim runs after the state is stored, because it picks the clip from state and
        // may overwrite stateTime.
        state = newState;
        stateTime = nextTime;
        stateNext = nextState;
        playGatorAnim(animTime);

    }


    //---------------------------------------------------------------------

    private float playGatorAnim( bool useAnimTime) {
        
        // Returns the clip length, or 0 when nothing plays.
        string nextAnim = string.Empty;

        // The Animation component is fetched once and cached; without one, nothing plays and the
        // timer set by changeGatorState stands.
        if (!anim) {
            anim = this.gameObject.GetComponent<Animation>();
            if (!anim) {
                return 0;
            }
        }
        float crossFadeTime = 0.4f;

        switch (state) {
            case gatorStates.idle:
                nextAnim = "idle1";
                break;

            case gatorStates.roam:
            case gatorStates.aproachBoat:
                nextAnim = "swim_slow";
                break;

            case gatorStates.chargeBoat:
            case gatorStates.fleeBoat:
                nextAnim = "swim_fast";
                break;

            case gatorStates.deathspin:
                nextAnim = "thrash";
                break;

            case gatorStates.powerSlash:
                nextAnim = "thrash";
                break;

            case gatorStates.tailThrash:
                // Two independent rolls: tail_attack1 about 33%, tail_attack2 about 0.67 × 0.33 ≈
                // 22%, and tail_attack3 the remaining 45%; the bites split the same way.
                if (Random.value < 0.33f) {
                    nextAnim = "tail_attack1";
                }
                else if (Random.value < 0.33f) {
                    nextAnim = "tail_attack2";
                }
                else {
                    nextAnim = "tail_attack3";
                }
                break;
            case gatorStates.biteAttack:
                if (Random.value < 0.33f) {
                    nextAnim = "bite1";
                }
                else if (Random.value < 0.33f) {
                    nextAnim = "bite2";
                }
                else {
                    nextAnim = "bite3";
                }
                break;

            case gatorStates.died:
                nextAnim = "idle1";
                useAnimTime = false;
                // Pins the timer at a million seconds so Update never moves a dead gator on;
                // revival changes the state directly.
                stateTime = 1000000f;
                break;

            case gatorStates.gotShot:
                nextAnim = "gethit";
                break;

            default:
                nextAnim = "idle1";
                break;
        }


        if (nextAnim != string.Empty) {
            // Clearing currAnimHit lets the new clip deal one more hit.
            currAnimHit = false;
            currAnim = nextAnim;
            anim.CrossFade(currAnim, crossFadeTime);
            // The clip length, looked up by name, becomes the state timer when useAnimTime is set.
            float animTime = anim[currAnim].length; 
            if (useAnimTime) {
                stateTime = animTime;
            }
            return animTime;
        }
        return  0;  //not playing anim
    }

    //---------------------


    private float getStateChoiceWeight( gatorStates stat) {
        // States without a tweak weight count as 1.
        float weight = 1;
        switch (stat) {

            case gatorStates.idle:
                weight = twk_idle_weight;
                break;

            case gatorStates.roam:
                weight = twk_roam_weight;
                break;

            case gatorStates.aproachBoat:
                weight = twk_approach_weight;
                break;

            case gatorStates.fleeBoat:
                weight = twk_flee_weight;
                break;

            case gatorStates.biteAttack:
                weight = twk_bite_weight;
                break;

            case gatorStates.tailThrash:
                weight = twk_thrash_weight;
                break;

            case gatorStates.deathspin:
                weight = twk_roll_weight;
                break;

            case gatorStates.submerge_down:
                weight = twk_submerge_weight;
                break;

            case gatorStates.chargeBoat:
                weight = twk_charge_weight;
                break;

            case gatorStates.powerSlash:
                weight = twk_powerSlap_weight;
                break;

        }
        return weight;
    }



    private gatorStates getRandomGatorState(bool activeOnly) {

        gatorStates nextStat = gatorStates.roam;
        System.Collections.Generic.List<gatorStates> choiceList= new System.Collections.Generic.List<gatorStates>();

        // activeOnly ignores distance; otherwise the list depends on whether the boat is in attack
        // range, in the home area, or farther away.
        if (activeOnly) {
            choiceList.Add(gatorStates.tailThrash);
            choiceList.Add(gatorStates.powerSlash);
            choiceList.Add(gatorStates.biteAttack);
            choiceList.Add(gatorStates.deathspin);
            choiceList.Add(gatorStates.chargeBoat);
            choiceList.Add(gatorStates.aproachBoat);
            choiceList.Add(gatorStates.submerge_down);
            choiceList.Add(gatorStates.fleeBoat);
        }
        else if (boatInAttackRange) {
            choiceList.Add(gatorStates.chargeBoat);
            choiceList.Add(gatorStates.tailThrash);
            choiceList.Add(gatorStates.powerSlash);
            choiceList.Add(gatorStates.biteAttack);
            choiceList.Add(gatorStates.deathspin);
            choiceList.Add(gatorStates.roam);
            choiceList.Add(gatorStates.fleeBoat);
            choiceList.Add(gatorStates.submerge_down);
        }
        else if (boatInHomeRadius) {
            choiceList.Add(gatorStates.chargeBoat);
            choiceList.Add(gatorStates.deathspin);
            choiceList.Add(gatorStates.roam);
            choiceList.Add(gatorStates.fleeBoat);
            choiceList.Add(gatorStates.aproachBoat);
            choiceList.Add(gatorStates.submerge_down);
        }
        else {
            choiceList.Add(gatorStates.roam);
            choiceList.Add(gatorStates.idle);
            choiceList.Add(gatorStates.deathspin);
            choiceList.Add(gatorStates.submerge_down);
          
        }


        //------------------
        float accum = 0;
        // The sum of all weights is the upper bound for the random pick.
        foreach( gatorStates stat in choiceList ) { 
        accum += getStateChoiceWeight(stat);
        }

        
        // Walks back from the last choice, subtracting weights until the running total drops to
        // Val or below. With four choices of weight 1 and Val 2.5, the totals go 4, 3, 2, so index
        // 2 (deathspin in the far list) is chosen; index 0 is taken if the loop reaches it.
        float Val = Random.Range(0,accum);
        float weightVal = accum;
        int index = choiceList.Count - 1;       //incase something goes wrong, default to final choice
        while (weightVal > Val) {
            if (index <= 0) {
                break;
            }
            weightVal -= getStateChoiceWeight(choiceList[index]);
            if (weightVal <= Val) {
                break;
            }
            index--;
        }
        //---------------

        nextStat = choiceList[index];
        return nextStat;
    }




    /// <summary>
    /// Moves only the roam center; the radius and the gator's current position are unchanged.
    /// </summary>
    public void setHome( Vector3 pos ) {
        homePos = pos;
    }

    public void setHome(Vector3 pos, float rad) {
        homePos = pos;
        // The radius never goes below 1.
        if (rad < 1) {
            rad = 1;
        }
        homeRad = rad;
    }

    /// <summary>
    /// Once a target is set, Start no longer asks the manager for one.
    /// </summary>
    public void setTarget(Boat_Controller targetBoat) {
         myBoatObj = targetBoat.gameObject;
         myBoat = targetBoat;
        Debug.Log("gator got parent Hunters boat OK ="+ myBoatObj.name ) ;
    }

    public void setTarget(GameObject boatObj) {
        myBoatObj = boatObj;        //single player racing must assign boat to gator 
        myBoat = boatObj.GetComponent<Boat_Controller>();
    }



    /// <summary>
    /// Cached by playGatorAnim on first use.
    /// </summary>
    private Animation anim;

    /// <summary>
    /// Set after a clip's first damaging contact and cleared when the next clip starts.
    /// </summary>
    private bool currAnimHit;

    private float animTimer;


}
