/*
 * Turns an object about the vertical axis to face the main camera and, when waterReflection is
 * set, holds it just above the local wave height. This runs every frame if no player boat exists,
 * otherwise only while the boat is within 16 units.
 */
using UnityEngine;

public class fakeReflection : MonoBehaviour
{
	public bool waterReflection = true;//not like a glass table, submerge properly in the water and raise it just a bit above surface
	public bool reverseFace;

	private Transform mainCam;
	private GameObject playerBoat;
	private GameObject WaterObject;
	private MeshWave waterMesh;
	private float storedWaterY;

	// Use this for initialization
	void Start ()
	{
		mainCam = Camera.mainCamera.transform;
		playerBoat = GameObject.FindGameObjectWithTag( "PlayerBoat" );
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
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( null == playerBoat )
		{
			TestLook();
		}
		else
		{
			float squarelength = ( playerBoat.transform.position - transform.position ).sqrMagnitude;
			if( squarelength < ( 16.0f * 16.0f ) )
			{
				TestLook();
			}
		}


	}
	
	private void TestLook()
	{
		//look at camera
		Vector3 look_dir = mainCam.position - transform.position;
		// Zeroing y limits the turn to yaw, so the object stays upright. reverseFace chooses
		// whether forward points toward the camera or away from it.
		look_dir.y = 0.0f;
		if( reverseFace )
		{
			transform.forward = look_dir.normalized;
		}
		else
		{
			transform.forward = ( -look_dir.normalized );
		}
		
		
		
		
		if( waterReflection )
		{
			float water_height = waterMesh.getWaveHeight( transform.position, true );
			
			Vector3 clamp_pos = transform.position;
			
			// Placing it 0.075 above the sampled wave keeps it riding just over the moving
			// surface.
			clamp_pos.y = ( water_height + 0.075f );
			transform.position = clamp_pos;
			
		}
	}
}
