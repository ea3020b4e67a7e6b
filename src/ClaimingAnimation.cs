/*
 * Half a second after being enabled, turns on MenuManager's gem animation object.
 */
using UnityEngine;

public class ClaimingAnimation : MonoBehaviour {

	void OnEnable () {
		Invoke ("AnimateDiamond", 0.5f);
	}

	void AnimateDiamond()
	{
		MenuManager.Instance.gemAnim.SetActive (true);
	}
}
