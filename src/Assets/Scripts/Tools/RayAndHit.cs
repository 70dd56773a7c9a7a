/*
 * Bundles a Ray and a RaycastHit into one serializable object.
 */
using UnityEngine;

[System.Serializable]
public class RayAndHit {
	public Ray ray;
	public RaycastHit hit;

	public RayAndHit(Ray ray, RaycastHit hit) {
		this.ray = ray;
		this.hit = hit;
	}
}
