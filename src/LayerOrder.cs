/*
 * Holds an integer Order that is set per object in the inspector; its Start method does nothing.
 */
using UnityEngine;

public class LayerOrder : MonoBehaviour {
	public int Order;

	void Start(){
	}
}
