/*
 * Has an empty 2D trigger handler, so entering it does nothing.
 */
using UnityEngine;

public class Collectable : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other){
	}
}
