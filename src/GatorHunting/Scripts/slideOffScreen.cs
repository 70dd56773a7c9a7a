/*
 * Fades a tk2d text: hidden during delaySpawn, held at full alpha for delayTime, then moved by
 * moveDirectiron per second while alpha falls by alphaFade per second, and destroyed at zero; with
 * the defaults it holds 1.5 s and fades over 1 s.
 */
using UnityEngine;

public class slideOffScreen : MonoBehaviour {
	public float delaySpawn = 0;
	public float delayTime = 1.5f;
	public float alphaFade = 1;
	public Vector3 moveDirectiron = new Vector3(0, 1, 0);
	float alpha = 1;

	void Update () {
		float dt = Time.deltaTime;
		if (delaySpawn > 0) {
			delaySpawn -= dt;
			SetAlpha(0);
			return;
		}
		if (delayTime > 0) {
			delayTime -= dt;
			SetAlpha(alpha);
			return;
		}
		transform.localPosition += moveDirectiron * dt;
		alpha -= alphaFade * dt;
		SetAlpha(alpha);
		if (alpha <= 0) {
			Destroy(gameObject);
		}
	}

	void SetAlpha(float a) {
		tk2dTextMesh tex = GetComponent<tk2dTextMesh>();
		if (tex == null) return;
		Color c = tex.color;
		c.a = Mathf.Clamp01(a);
		tex.color = c;
		tex.Commit();
	}
}
