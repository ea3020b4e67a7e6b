/*
 * Deactivates its own GameObject as soon as Start runs.
 */
using UnityEngine;

public class TurnMeOff : MonoBehaviour {
    

    // Use this for initialization
    void Start () {
        TurningOff();
	}
	
    public void TurningOff()
    {
        gameObject.SetActive(false);
    }
}
