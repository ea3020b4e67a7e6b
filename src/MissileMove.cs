/*
 * Switches on the emitter of its first child once, then each physics step moves the missile 0.1
 * along its local y axis and turns it 1.5 degrees.
 */
using UnityEngine;

public class MissileMove : MonoBehaviour {

	void Start () {
		transform.GetChild(0).GetComponent<ParticleEmitter> ().emit = true;
	}
		
	void FixedUpdate () {
		transform.Translate(0,0.1f,0);
		transform.Rotate (0,0,1.5f);
	}
}
