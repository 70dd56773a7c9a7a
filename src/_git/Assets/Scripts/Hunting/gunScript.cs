/*
 * Finds a descendant named muzzle on Awake; onFire shows its renderer for 0.1 s as a flash, and
 * getMuzzlePos falls back to the gun's own position when there is no muzzle.
 */
using UnityEngine;

public class gunScript : MonoBehaviour {
	Transform muzzle;
	float flashTimer;

	void Awake() {
		muzzle = GameUtil.FindChildTransform(transform, "muzzle");
	}

	public void onFire() {
		flashTimer = 0.1f;
		Flash(true);
	}

	public Vector3 getMuzzlePos() {
		return muzzle != null ? muzzle.position : transform.position;
	}

	void Update() {
		if (flashTimer > 0) {
			flashTimer -= Time.deltaTime;
			if (flashTimer <= 0) Flash(false);
		}
	}

	void Flash(bool on) {
		if (muzzle != null && muzzle.renderer != null) muzzle.renderer.enabled = on;
	}
}
