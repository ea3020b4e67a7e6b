/*
 * Puts a Player or Bot into Decline when it starts touching this platform and back to Normal when
 * contact ends. In multiplayer, the owner of the touching object sends an RPC to all clients. In
 * single player, PlayerControl is called directly.
 */
using UnityEngine;

public class DecliPlatform : MonoBehaviour {

	void OnCollisionEnter2D(Collision2D other){
		if ((other.gameObject.tag == "Player" || other.gameObject.tag == "Bot") && NMA2GameState.GetInstance ().currentGameMode == NMA2GameState.GameMode.k_Multiplayer) {
			// Only the owning client broadcasts, so each change reaches every client exactly once.
			if (other.gameObject.GetComponent<PhotonView> ().isMine) {
				other.gameObject.GetComponent<PhotonView> ().RPC ("Decline", PhotonTargets.All);
			}
		} else {
			if (other.gameObject.tag == "Player" || other.gameObject.tag == "Bot") {
				if (NMA2GameState.GetInstance ().currentGameMode == NMA2GameState.GameMode.k_SinglePlayer) {
					other.gameObject.GetComponent<PlayerControl> ().Decline ();
				}
			}
		}
	}
	void OnCollisionExit2D(Collision2D other){
		if ((other.gameObject.tag == "Player" || other.gameObject.tag == "Bot") && NMA2GameState.GetInstance ().currentGameMode == NMA2GameState.GameMode.k_Multiplayer) {
			if (other.gameObject.GetComponent<PhotonView> ().isMine) {
				other.gameObject.GetComponent<PhotonView> ().RPC ("Normal", PhotonTargets.All);
			}
		} else {
			if (other.gameObject.tag == "Player" || other.gameObject.tag == "Bot") {
				if (NMA2GameState.GetInstance ().currentGameMode == NMA2GameState.GameMode.k_SinglePlayer) {
					
					other.gameObject.GetComponent<PlayerControl> ().Normal ();
				}
			}
		}
	}
}
