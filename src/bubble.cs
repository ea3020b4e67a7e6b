/*
 * A bubble trap that counts TimetoBrust down by frame time and then fires the Animator "Brust"
 * trigger. In multiplayer, only the owner's client sends that trigger to all clients as an RPC.
 * GenerateComplete enables the collider and starts an endless bob. When a Player or Bot touches
 * the bubble, BubbleHit is applied to that object's PlayerControl and the bubble is removed,
 * through Photon when online.
 */
using UnityEngine;
using DG.Tweening;
public class Bubble : Photon.MonoBehaviour {
	bool animate = false;
	public float TimetoBrust;
	public PhotonView BubblePhotonView;
	// Use this for initialization
	void Start () {
		// BubblePhotonView is assigned here only in k_Multiplayer. OnTriggerEnter2D reads it in
		// every mode other than k_SinglePlayer.
		if(NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_Multiplayer)
		{
			BubblePhotonView = gameObject.GetComponent<PhotonView> ();
		}

	}
	void Update()
	{
		// Once the timer is below zero, this branch runs every frame, so the trigger or RPC
		// repeats until the object is removed. For example, a TimetoBrust of 3 first fires about 3
		// seconds after start.
		if (TimetoBrust < 0) {
			if (NMA2GameState.GetInstance ().currentGameMode == NMA2GameState.GameMode.k_Multiplayer) {
				if (BubblePhotonView.isMine) {
					BubblePhotonView.RPC ("Brust", PhotonTargets.All);
				}
			} else {
				Brust ();
			}		
		} else {
			TimetoBrust -= Time.deltaTime;
		}

				
	}
	[PunRPC]
	public void Brust(){
		GetComponent<Animator> ().SetTrigger ("Brust");
	}

	public void Destroy(){
		Destroy (gameObject);
	}
	public void GenerateComplete(){
		GetComponent<CircleCollider2D> ().enabled = true;
		MoveX ();
	}

	void OnTriggerEnter2D(Collider2D other){
		if (other.tag == "Player") {
			if(NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
			{
				// Only the bubble's owner acts on the hit, so the RPC and PhotonNetwork.Destroy
				// happen once rather than once per client. The trap sound plays only for the
				// Player tag.
				if (BubblePhotonView.isMine) {
					other.
					GetComponent<PlayerControl> ().m_PhotonView.RPC ("BubbleHit", PhotonTargets.All);
					AudioController.instance.BubbleTrap();
					PhotonNetwork.Destroy (gameObject);
				}
			}
			else
			{
					other.GetComponent<PlayerControl> ().BubbleHit ();
					AudioController.instance.BubbleTrap ();
				Destroy ();
			}
		}
		else if (other.tag == "Bot") {
			if(NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
			{
				if (BubblePhotonView.isMine) {
					other.
					GetComponent<PlayerControl> ().m_PhotonView.RPC ("BubbleHit", PhotonTargets.All);
					PhotonNetwork.Destroy (gameObject);
				}
			}
			else
			{
				other.GetComponent<PlayerControl> ().BubbleHit ();
				Destroy ();
			}
		}
	}

	void ScaleUp(){
		// Tweens the scale to 1,1,1 over half a second.
		transform.DOScale (new Vector3 (1,1,1), 0.5f);
	}
	void MoveX(){
		// A loop count of -1 repeats forever in yoyo fashion: up 0.25 over 2 seconds, then down
		// 0.25 over 2 seconds. The blendable moves add to any other movement rather than
		// overriding it.
		var mySequence = DOTween.Sequence ().SetAs (new TweenParams ().
			SetLoops (-1, LoopType.Yoyo).
			SetEase (Ease.Linear)
		             );
		mySequence.Append (transform.DOBlendableMoveBy (new Vector3 (0, 0.25f, 0), 2)); // animate to end position
		mySequence.Append (transform.DOBlendableMoveBy (new Vector3 (0, -0.25f, 0), 2)); // animate to end position

	}
}
