/*
 * Only holds inspector values: a percentage per gator type, and a zone flag, offset and radius
 * (2.5 by default); no behaviour.
 */
using UnityEngine;

public class GizmoDisplay : MonoBehaviour {
	public float percentGatorNormal;
	public float percentGatorSmall;
	public float percentGatorSneaky;
	public float percentGatorFast;
	public float percentGatorGiant;
	public float percentGatorThrasher;
	public float percentGatorAgressive;
	public bool zoneAi;
	public Vector3 zoneOffset;
	public float zoneRadius = 2.5f;
}
