/*
 * Gathers all objects tagged Player at start and counts a timer down from TimetospawnPwerUp each
 * frame; once it is below zero, it draws a random index into PowerUps every frame.
 */
using UnityEngine;

public class PowerUpSpawner : MonoBehaviour {

	public GameObject[] Players;
	public GameObject[] PowerUps;

	public float TimetospawnPwerUp;
	float timer;

	// Use this for initialization
	void Start () {

		Players = GameObject.FindGameObjectsWithTag("Player");
		timer = TimetospawnPwerUp;
	}
	
	// Update is called once per frame
	void Update () {

		if (timer < 0) {

			int rndpowerup = Random.Range (0, PowerUps.Length);

			for (int i = 0; i < rndpowerup; i++)
			{

			}



		}else{
			timer -= Time.deltaTime;
		}

		

	
	}

	
}
