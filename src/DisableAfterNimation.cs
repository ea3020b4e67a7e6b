/*
 * Deactivates its own GameObject when Disable is called.
 */
using UnityEngine;

public class DisableAfterNimation : MonoBehaviour {

	public void Disable () {
		gameObject.SetActive (false);
	}
}
