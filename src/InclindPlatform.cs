/*
 * Switches colliding objects tagged Player or Bot into their inclined state on contact, and back
 * to normal when contact ends. In multiplayer, only the client that owns the object's PhotonView
 * sends the Inclide or Normal RPC to all clients. In single player, PlayerControl is called
 * directly, and in any other game mode nothing happens.
 */
using UnityEngine;

public class InclindPlatform : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "Bot")
        {
            if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_Multiplayer)
            {
                // The ownership check stops every client that sees the collision from sending its
                // own RPC.
                if (other.gameObject.GetComponent<PhotonView>().isMine)
                {
                    other.gameObject.GetComponent<PhotonView>().RPC("Inclide", PhotonTargets.All);
                }
            }

            else if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_SinglePlayer)
            {
                other.gameObject.GetComponent<PlayerControl>().Inclide();
            }
        }

    }

    void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "Bot")
        {
            if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_Multiplayer)
            {
                if (other.gameObject.GetComponent<PhotonView>().isMine)
                {
                    other.gameObject.GetComponent<PhotonView>().RPC("Normal", PhotonTargets.All);
                }
            }

            else if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_SinglePlayer)
            {
                other.gameObject.GetComponent<PlayerControl>().Normal();
            }
        }
    }
}
