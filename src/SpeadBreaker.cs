/*
 * Slows a Player or Bot that enters the trigger, unless its PlayerControl already has isSlipHit
 * set. It sets that flag and starts deceleration, and plays the speed-breaker sound only for the
 * player.
 */
using UnityEngine;

public class SpeadBreaker : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" || other.tag == "Bot")
        {
			if (other.gameObject.GetComponent<PlayerControl>().isSlipHit)
			{
				return;
			}
			if(other.tag == "Player")
			{
				AudioController.instance.SpeedBreaker();
			}
            other.gameObject.GetComponent<PlayerControl>().isSlipHit = true;
            other.gameObject.GetComponent<PlayerControl>().InitiateDecelerate();
        }
    }
}
