/*
 * Moves itself each unpaused frame along the shot direction with y removed, raycasting only as far
 * as it moves, capped by the range left (speed 40 at 0.05 s moves 2, or 1 if only 1 is left). Hits
 * under a gatorScript report the shot and splash; other hits are flown through. On reaching its
 * range it splashes and is destroyed.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
	[HideInInspector]
	public float bulletDamage;
	[HideInInspector]
	public bool headShot;
	[HideInInspector]
	public bool critical;
	[HideInInspector]
	public bool playerBullet;

	Vector3 dir;
	float range;
	float speed;
	float travelled;
	MeshWave water;

	public void Shoot(Vector3 direction, float rang, int spd, MeshWave wat, float damage, bool crit, bool isPlayer) {
		dir = direction;
		dir.y = 0;
		dir.Normalize();
		range = rang;
		speed = spd;
		water = wat;
		bulletDamage = damage;
		critical = crit;
		playerBullet = isPlayer;
	}

	void Update() {
		if (PlayerInfo.PAUSED) return;
		float step = Mathf.Min(speed * Time.deltaTime, range - travelled);
		RaycastHit hit;
		if (Physics.Raycast(new Ray(transform.position, dir), out hit, step)) {
			Transform t = hit.collider.transform;
			// headShot is set if a transform named jaw lies on the way up to the gatorScript, and
			// cleared when no gator is found.
			while (t != null && t.GetComponent<gatorScript>() == null) {
				if (t.name == "jaw") headShot = true;
				t = t.parent;
			}
			if (t != null) {
				t.GetComponent<gatorScript>().OnGetShot(gameObject);
				Splash(hit.point);
				return;
			}
			headShot = false;
		}
		transform.position += dir * step;
		travelled += step;
		if (travelled >= range) Splash(transform.position);
	}

	void Splash(Vector3 pos) {
		if (water != null) {
			water.fxRippleSmall(pos);
			water.fxPlopSmall(pos);
		}
		Destroy(gameObject);
	}
}
