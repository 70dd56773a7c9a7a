/*
 * Makes an object follow the waves while the player boat is within 15 units. Each update samples
 * the wave height into waveHi. floatMe then either pins the object to that height (thinScum) or
 * bobs it with a damped buoyancy velocity in move.y. Thin scum is also pushed aside by the boat
 * and creeps back to its start position, while other floaters can tilt with bobAngle. Start needs
 * the water and a boat that has a Boat_Controller.
 */
using UnityEngine;

public class floater : MonoBehaviour
{
	public bool matchSurfaceAngle = false;
	public bool thinScum = false;//scum floaters look like bogplants
	public float randRotate;
	public bool bobAngle = false;
	public float yOffset = 0.05f;
	public float buoyancy = 1.0f;
	public float myFloatRadius = 0.4f;
	public float bobAngleSpeed = 2.0f;
	public float bobAngleDeviation = 2.0f;

	private float myRotate;
	private float baseRotate;
	private GameObject WaterObject;
	private MeshWave waterMesh;
	private float storedWaterY;
	private GameObject playerBoat;
	private Boat_Controller plyBoatScr;

	private Vector3 move;
	private Vector3 home;
	private float boatDragScumRate = 0.4f;
	private float dragSlow = 0.98f;
	private bool atHome = true;
	private float waveHi;// used for swamp mechanic script to get accurate values

	// Use this for initialization
	void Awake()
	{
	}

	void Start()
	{
		WaterObject = GameObject.FindGameObjectWithTag( "SwampWater" );
		if( WaterObject != null )
		{
			waterMesh = WaterObject.GetComponentInChildren<MeshWave>();
			if ( waterMesh == null )
			{
				Debug.LogError( "Error,  'WaterObject' is missing component MeshWave");
				return;
			}
		}
		else
		{
			Debug.LogError("Error, missing 'WaterObject' from scene");
			return;
		}
		
		storedWaterY = WaterObject.transform.position.y;
		waveHi = storedWaterY;
		if( randRotate != 0.0f )
		{
			// myRotate is a yaw step in degrees applied each frame, picked once within plus or
			// minus randRotate; baseRotate keeps it so the spin can ease back.
			myRotate = Random.Range( -randRotate, randRotate );
			baseRotate = myRotate;
		}
		move = Vector3.zero;
		home = transform.position;


		playerBoat = GameObject.FindWithTag( "PlayerBoat" );
		if( null == playerBoat )
		{
			Debug.LogError( "Error,  floating object could not find a 'PlayerBoat' tagged object, will not float" );
			Destroy( this );
		}
		else
		{
			plyBoatScr = playerBoat.GetComponent<Boat_Controller>();
			if( null == plyBoatScr )
			{
				Destroy( this );
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if( null == playerBoat )
		{
			return;
		}
		Vector3 to_plyr = transform.position - playerBoat.transform.position;
		if( to_plyr.sqrMagnitude < ( 15.0f * 15.0f ) )//  magnitude   <   15f    performance advantage
		{
			Vector3 worldPos = transform.position;
			
			waveHi = waterMesh.getWaveHeight( worldPos, true );
			
			
			floatMe();
			if( randRotate != 0.0f )
			{
				transform.Rotate( 0.0f, myRotate, 0.0f );
			}

			if( thinScum )
			{
				//check dist
				if( to_plyr.sqrMagnitude < ( 1.5f * 1.5f ) )//  magnitude   <   1.5f    performance advantage
				{
					//push away from player
					Vector3 des_move = plyBoatScr.boatMove * boatDragScumRate;
					move += ( des_move - move ) * Time.deltaTime;
					float dist = to_plyr.magnitude;
					float speed_mod = 1.0f + ( 0.5f * plyBoatScr.rigidbody.velocity.magnitude );
					move += ( speed_mod * to_plyr.normalized * ( 1.5f - dist ) * Time.deltaTime );//anim * 1.5 (dist from boat from max point)
					// While the boat is close, the spin eases toward four times its base; the next
					// step eases it back toward baseRotate.
					myRotate += ( ( ( baseRotate * 4.0f ) - myRotate ) * Time.deltaTime * 2.0f );
					atHome = false;
				}
				if( myRotate != 0.0f )
				{
					myRotate += ( ( baseRotate - myRotate ) * Time.deltaTime * 0.5f );
				}


				//check to see if you can back to home and are close enough to go home
				if( !atHome )
				{
					// to_plyr is reused as the vector to home; the scum creeps back at 0.1 units
					// per second until it is within 0.02.
					to_plyr = home - transform.position;
					if( to_plyr.sqrMagnitude < ( 0.02f * 0.02f ) )
					{
						atHome = true;
					}
					else//pull back to home
					{
						//yoink
						transform.position += ( to_plyr.normalized * 0.1f * Time.deltaTime );
					}
				}

				if( move.sqrMagnitude > 0.0f )
				{
					transform.position += ( move * Time.deltaTime );

					move = move * ( 1.0f - ( Time.deltaTime * dragSlow ) );
				}
			}
			else if( bobAngle )
			{
				doBobAngle();
			}


		}
	}

	private void doBobAngle()
	{
		Vector3 prev_rot = transform.eulerAngles;
		// Two sines, the second at 0.7465 of the first's rate, tilt x and z by up to
		// bobAngleDeviation degrees while the yaw is kept.
		prev_rot.x = ( Mathf.Sin( Time.time * bobAngleSpeed ) * bobAngleDeviation );
		prev_rot.z = ( Mathf.Sin( Time.time * bobAngleSpeed * 0.7465f ) * bobAngleDeviation );
		transform.eulerAngles = prev_rot;
	}

	private void floatMe()
	{
		Vector3 clamp_pos = transform.position;
		
		float water_height = waveHi + yOffset;
		if( thinScum )
		{
			clamp_pos.y = water_height;
			transform.position = clamp_pos;
		}
		else
		{
			// Measures how far the float radius sticks out above the surface, clamped to 0..1.
			// Example: y 1.0, radius 0.4 and water height 1.2 give 0.2, so a pull of 0.6 down and
			// a push of 3.2 times buoyancy up, both scaled by deltaTime*0.01.
			float water_ratio = ( ( clamp_pos.y + myFloatRadius - water_height ) );
			water_ratio = Mathf.Clamp( water_ratio, 0.0f, 1.0f );
			
			//add to last force to give oscilation
			if( water_ratio > 0.0f )
			{
				move.y += ( -3.0f ) * ( water_ratio ) * Time.deltaTime * 0.01f;
				move.y += ( 4.0f ) * ( 1.0f - water_ratio ) * buoyancy * Time.deltaTime * 0.01f;
			}
			else
			{
				move.y += 4.0f * buoyancy * Time.deltaTime * 0.01f;
			}
			
			// Damping is strongest when fully submerged (ratio 0, losing 2*deltaTime per frame)
			// and absent at ratio 1.
			move.y *= ( 1.0f - ( ( 1.0f - water_ratio ) * 2.0f * Time.deltaTime ) );//this dampers the oscilation while floating
			
			clamp_pos.y += move.y;
			transform.position = clamp_pos;
		}
		
		
	}

	void LateUpdate()
	{
	}
}
