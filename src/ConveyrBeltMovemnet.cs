/*
 * Each frame, spins both wheels 5 degrees clockwise and slides two arrow strips right at 15 local
 * units per second. Each strip jumps back to x 168.5001 once it passes 250.
 */
using DG.Tweening;
using UnityEngine;
using DG.Tweening.Core;


public class ConveyrBeltMovemnet : MonoBehaviour {

	public Transform frontWheel,rareWheel;
	public Transform arrows;
	public Transform arrows1;

	void Start(){
	}
	void Update(){

		// The wheel rotation is per frame and not scaled by time, while the arrow movement is
		// scaled by deltaTime.
		frontWheel.Rotate (0, 0, -5);
		rareWheel.Rotate (0, 0, -5);

		if (arrows.transform.localPosition.x > 250) {
			arrows.transform.localPosition = new Vector3 (168.5001f, arrows.transform.localPosition.y, 0);
		}
		// Subtracting a negative x moves the arrows toward positive x.
		arrows.transform.localPosition -= new Vector3 (-15f*Time.deltaTime,0,0);

		if (arrows1.transform.localPosition.x > 250) {
			arrows1.transform.localPosition = new Vector3 (168.5001f, arrows1.transform.localPosition.y, 0);  
		}
		arrows1.transform.localPosition -= new Vector3 (-15f*Time.deltaTime,0,0);
	}

}
