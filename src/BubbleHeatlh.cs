/*
 * A bubble around a PlayerControl that is popped by taps. Each tap takes 20 from health, which
 * Start resets to 20, so the first tap bursts it. A burst fires the "Brust" animation, plays a
 * sound only for the local human or owned network player, and after vanishTime hides the bubble.
 * Hiding calls CancelBubbleLess and then BubbleLess on playerControl.
 */
using UnityEngine;

public class BubbleHeatlh : MonoBehaviour{
	public Animator anim;
	public float health = 20f;
	public PlayerControl playerControl;
	public float vanishTime = 1f;
	// Use this for initialization
	void Start () {
		
		health = 20;
		if (anim == null) {
			anim = GetComponent<Animator> ();
		}
	}
	public void Tapped(){

		print("Bubble tapped");
		health = health - 20;
		// Health stays at or below 0 after a burst, so extra taps before the bubble vanishes each
		// retrigger the animation and schedule another VanishBubble.
		if (health <= 0) {
			BurstBubble ();
		}
	}
	public void BurstBubble(){
		print("burst");
		anim.SetTrigger ("Brust");
		Invoke ("VanishBubble", vanishTime);
		if (NMA2GameState.GetInstance ().currentGameMode == NMA2GameState.GameMode.k_SinglePlayer) {
			if (playerControl._playerType == PlayerControl.PlayerType.Player)
				AudioController.instance.BubbleBurst ();
		} else {
			if (NMA2GameState.GetInstance ().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer) {
				if (playerControl._playerType == PlayerControl.PlayerType.NetworkPlayer && playerControl.m_PhotonView.isMine) {
					AudioController.instance.BubbleBurst ();
				}
			}
		}
	}
	void VanishBubble(){
		
		playerControl.CancelBubbleLess	();
		gameObject.SetActive(false);
		playerControl.BubbleLess();
	}
}
