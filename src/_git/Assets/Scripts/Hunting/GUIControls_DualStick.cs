/*
 * Two touch sticks: a touch starting on the left half of the screen drives Left_Direction, one on
 * the right half drives Right_Direction, each measured from where it began. Every frame both are
 * rebuilt from Input.touches; a stick whose finger is no longer held resets to zero, and
 * RIGHT_CONTROL says whether the right one is held.
 */
using UnityEngine;

public class GUIControls_DualStick : MonoBehaviour {
	public Camera GUI_Camera;
	public ScaleHealth Scale_Health;
	public tk2dTextMesh Time_Text;
	const float STICK_RADIUS = 0.25f;

	[HideInInspector]
	public Vector3 Left_Direction = Vector3.zero;
	[HideInInspector]
	public Vector3 Right_Direction = Vector3.zero;
	[HideInInspector]
	public bool RIGHT_CONTROL = false;

	int leftFinger = -1;
	int rightFinger = -1;
	Vector2 leftStart;
	Vector2 rightStart;

	void Start() {
		if (GUI_Camera == null) {
			GameObject cam = GameObject.Find("GUI Camera");
			if (cam != null) {
				GUI_Camera = cam.GetComponent<Camera>();
			}
		}
	}

	void Update() {
		bool left = false;
		bool right = false;
		foreach (Touch touch in Input.touches) {
			// A new touch takes its side over even while another finger holds it.
			if (touch.phase == TouchPhase.Began) {
				if (touch.position.x < Screen.width * 0.5f) {
					leftFinger = touch.fingerId;
					leftStart = touch.position;
				} else {
					rightFinger = touch.fingerId;
					rightStart = touch.position;
				}
			}
			bool held = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
			if (touch.fingerId == leftFinger && held) {
				left = true;
				Left_Direction = StickDirection(leftStart, touch.position);
			}
			if (touch.fingerId == rightFinger && held) {
				right = true;
				Right_Direction = StickDirection(rightStart, touch.position);
			}
		}
		if (!left) {
			leftFinger = -1;
			Left_Direction = Vector3.zero;
		}
		if (!right) {
			rightFinger = -1;
			Right_Direction = Vector3.zero;
		}
		RIGHT_CONTROL = right;
	}

	/// <summary>
	/// The drag is measured in GUI camera world units at depth 1 and divided by STICK_RADIUS: 0.125
	/// gives length 0.5, and anything beyond 0.25 is clamped to length 1.
	/// </summary>
	Vector3 StickDirection(Vector2 start, Vector2 now) {
		if (GUI_Camera == null) return Vector3.zero;
		Vector3 d = GUI_Camera.ScreenToWorldPoint(new Vector3(now.x, now.y, 1)) - GUI_Camera.ScreenToWorldPoint(new Vector3(start.x, start.y, 1));
		d.z = 0;
		d /= STICK_RADIUS;
		if (d.sqrMagnitude > 1) d.Normalize();
		return d;
	}

	public void SetTimeText(string text) {
		if (Time_Text == null) return;
		Time_Text.text = text;
		Time_Text.Commit();
	}
}
