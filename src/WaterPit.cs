/*
 * Splashes and respawns any player or bot entering the pit, playing the water sound only for the
 * player.
 */
using UnityEngine;

public class WaterPit : MonoBehaviour
{
    public GameObject Splash;

	void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" || other.tag == "Bot")
        {
            Splash.SetActive(true);
            other.gameObject.GetComponent<PlayerControl>().InitiateRespawn(true);
            if (other.tag == "Player")
            {
                AudioController.instance.FallWater();
            }
        }
    }
}
