/*
 * The boost effect on a racer's BoostEffect object: its sprite shows while this component is
 * enabled (PlayerControl.InitiateBoost) and hides when it is disabled (ResettoDefault).
 */
using UnityEngine;

public class PlayerboostEffet : MonoBehaviour {

	void OnEnable () {
		GetComponent<SpriteRenderer>().enabled = true;
	}

	void OnDisable () {
		GetComponent<SpriteRenderer>().enabled = false;
	}
}
