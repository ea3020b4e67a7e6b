/*
 * Shakes the object's rotation for one second every two seconds, with no end: ScaleUp and
 * ScaleDown do the same shake and each schedules the other through Invoke.
 */
using DG.Tweening;
using UnityEngine;
using DG.Tweening.Core;

public class AnimationForPlayerButton : MonoBehaviour {
	
	void Start () {
		ScaleUp ();	
	}

	private void ScaleUp(){
		transform.DOShakeRotation (1f, 40, 20, 50);
		Invoke ("ScaleDown", 2);
	}
	private void ScaleDown(){
		transform.DOShakeRotation (1f, 40, 20, 50);
		Invoke ("ScaleUp", 2);

	}
}
