/*
 * Counts six seconds down while enabled, shows the truncated whole seconds (5 right after start, 0
 * in the last second) and calls MenuManager.LetsRace at zero.
 */
using UnityEngine;

using UnityEngine.UI;

public class CountDownForPowerUp : MonoBehaviour {

	public Text CounterText;
	public MenuManager _manager;
	float timerCount = 6f;
	void OnEnable () {
		timerCount = 6f;
	}

	void Update () {



		timerCount -= Time.deltaTime;
		CounterText.text = ((int)timerCount).ToString ();
		// Once the timer reaches zero it stays at zero, so LetsRace is called every frame until
		// this object is disabled.
		if (timerCount <= 0) {
			timerCount = 0;
			_manager.LetsRace ();
		}
	}

	void OnDisable () {
		timerCount = 6f;
	}


}
