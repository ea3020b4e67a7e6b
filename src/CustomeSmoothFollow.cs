/*
 * A camera follower run in LateUpdate, after movement. It has three modes in priority order:
 * easing toward finishStage once isFinished is set, easing toward Soul while isSoul is set, and
 * otherwise snapping to Target plus ofset. When snapping, the orthographic size zooms between 5.6
 * and 15 depending on the target's PlayerControl grounding and distanceFromGround. Target must
 * carry a PlayerControl, and the same object must have a Camera.
 */
using UnityEngine;

public class CustomeSmoothFollow : MonoBehaviour {

	public Transform Target;

	public float yUpperLimit = 1f;
	public float yLowerLimit = -1f;
	public float ofset;
	float startY;

	public bool isFinished = false;
	public Transform finishStage;

	public bool isSoul = false;
	public Transform Soul;

	public bool stopFollow;

	void Start () {
		startY = transform.position.y;
	}
	public void SetSoulFollow(bool follow){
		isSoul = follow;
	}

	void LateUpdate () {

		if (!isFinished) {
			if (!isSoul) {
				if (Target != null && !stopFollow) {
					var c = Target.GetComponent<PlayerControl> ();
					var cam = GetComponent<Camera> ();
					// This branch takes every distance under 5, so the airborne branch only ever
					// sees distances of at least 5. Zooming out therefore happens only between 5
					// and 15 from the ground.
					if (c.m_IsGrounded || c.distanceFromGround < 5) {
						transform.position = new Vector3 (Target.position.x, Target.position.y + ofset, -10);
						if (cam.orthographicSize > 5.6f) {
							float value = 5.6f;
							value = Mathf.Clamp (value, 5.6f, 15f);
							// MoveTowards changes the size by at most 4 units per second. Going
							// from 15 back to 5.6 takes about 2.35 seconds.
							cam.orthographicSize = Mathf.MoveTowards (Camera.main.orthographicSize, value, 4f * Time.deltaTime);
						}
					} else if (!c.m_IsGrounded) {
						transform.position = new Vector3 (Target.position.x, Target.position.y + ofset, -10);
						if (cam.orthographicSize < 15 && c.distanceFromGround > 3 && c.distanceFromGround < 15) {
							float newSize = 15f * 1f;  
							newSize = Mathf.Clamp (newSize, 5.6f, 15f);
							cam.orthographicSize = Mathf.MoveTowards (Camera.main.orthographicSize, newSize, 4f * Time.deltaTime);
						}
					}

				}
			} else {
				// A lerp factor of 4 times deltaTime closes a fixed share of the gap each frame,
				// which gives an eased follow. The finish mode below uses a factor of plain
				// deltaTime, so it eases more slowly.
				transform.position = Vector3.Lerp (transform.position, new Vector3 (Soul.position.x, Soul.position.y + ofset, transform.position.z), 4f * Time.deltaTime);
			}
		} else {
			transform.position = Vector3.Lerp (transform.position, new Vector3 (finishStage.position.x, finishStage.position.y + 4, transform.position.z), Time.deltaTime);
		}
	}
}
