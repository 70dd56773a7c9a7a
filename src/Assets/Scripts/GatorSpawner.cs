/*
 * A Unity component whose Start and Update have empty bodies, so attaching it adds no behaviour.
 */
using UnityEngine;

public class GatorSpawner : MonoBehaviour {

	void Start () {
		
		
	}
	
	void Update () {
		
	}
}
