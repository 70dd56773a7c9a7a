/*
 * Flies a piece of debris along its move velocity under gravity until it drops below the water
 * level, then plays small splash effects there and destroys itself.
 */
using UnityEngine;

public class debrisObject : MonoBehaviour
{
	[HideInInspector]
	public MeshWave waterMesh;
	[HideInInspector]
	public Vector3 move;
	private GameObject WaterObject;
	private float waterY;

	// Use this for initialization
	void Start ()
	{
		waterY = transform.position.y;

		WaterObject = GameObject.FindGameObjectWithTag( "SwampWater" );
		if( WaterObject != null )
		{
			waterMesh = WaterObject.GetComponentInChildren<MeshWave>();
			if ( waterMesh == null )
			{
				Debug.LogError( "Error,  'WaterObject' is missing component MeshWave");
				return;
			}
			// The water mesh's base height replaces the object's own starting height as the splash
			// level; without the water, the starting height stays in use.
			waterY = waterMesh.baseY;
		}
		else
		{
			Debug.LogError("Error, missing 'WaterObject' from scene");
			return;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 new_pos = transform.position;

		new_pos += ( move * Time.deltaTime );



		// Gravity of 9 units per second squared is added after the step, so it first shows in the
		// next frame's movement.
		move.y += ( -9.0f * Time.deltaTime );

		transform.position = new_pos;
		if( new_pos.y < waterY )
		{
			new_pos.y = waterY;
			waterMesh.fxPlopSmall( new_pos );
			waterMesh.fxRippleSmall( new_pos );
			Destroy( gameObject );
		}
	}
}
