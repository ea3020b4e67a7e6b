/*
 * Slows racers that enter the pit's 2D trigger and shows the pit's first child as an effect,
 * hiding it again on any trigger exit. In single-player it sets the hit flag and decelerates the
 * racer directly. In multiplayer only the owning client acts, by sending an RPC to all clients.
 */
using UnityEngine;

public class MudPit : MonoBehaviour
{

    void OnTriggerExit2D(Collider2D other)
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_SinglePlayer)
        {
            if (other.tag == "Player")
            {
                PlayerControl player = other.GetComponent<PlayerControl>();
                // The isSlipHit flag keeps a racer that is already slipping from being decelerated
                // a second time.
                if (player.isSlipHit)
                {
                    return;
                }
                player.isSlipHit = true;
                player.InitiateDecelerate();
                transform.GetChild(0).gameObject.SetActive(true);
                // Only the human player hears the slip sound; bots get the same slowdown silently.
                AudioController.instance.MudSlip();
            }
            else if (other.tag == "Bot")
            {
                PlayerControl bot = other.GetComponent<PlayerControl>();
                if (bot.isSlipHit)
                {
                    return;
                }
                bot.isSlipHit = true;
                bot.InitiateDecelerate();
                transform.GetChild(0).gameObject.SetActive(true);
            }

        }
        else if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            if (other.tag == "Player")
            {
                PlayerControl player = other.GetComponent<PlayerControl>();
                transform.GetChild(0).gameObject.SetActive(true);
                // Every client sees the trigger for every racer, so only the owner of this view
                // sends the RPC. The effect child is shown on all clients before that check.
                if (player.m_PhotonView.isMine)
                {
                    if (player.isSlipHit)
                    {
                        return;
                    }
                    player.m_PhotonView.RPC("MudHit", PhotonTargets.All);
                    AudioController.instance.MudSlip();
                }
            }
        }

    }
}
