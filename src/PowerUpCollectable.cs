/*
 * Runs a pickup that gives its power-up to a racer on contact, plays the collected animation,
 * hides itself and comes back after a delay. In multiplayer only the client that owns the touching
 * player applies the pickup, then broadcasts CollectedMultiplayer so every client shows it taken.
 * StateUpdate and RenderersView form a loop: when collected, the collider turns off and the sprite
 * hides after 0.3 s. Then, respawnTime later, StateUpdate runs again with isCollected false and
 * restores the collider, the sprite and sp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpCollectable : MonoBehaviour {


	public PlayerControl.PowerUps PowerUpType;
	public GameObject PowerUpObject;
    public Sprite PowerUpSprite; 
    public bool isCollected;
    public GameObject sp;
    PhotonView PowerUp_photonview;
    public float respawnTime = 3f;
    
	public void Awake(){
		sp.SetActive(true);
		if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_Multiplayer)
        {
            PowerUp_photonview = GetComponent<PhotonView>();
        }
    }

	public void destroy(){
		Destroy(gameObject);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
        if (isCollected) return;
		// A racer already holding a power-up can't take another, and the pickup stays in place.
		if (other.GetComponent<PlayerControl>() && other.GetComponent<PlayerControl>().currentPowerUp.PowerUpType != PlayerControl.PowerUps.None) return;
        if (other.tag == "Player")
        {
			if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
            {
                if (other.GetComponent<PhotonView>().isMine)
                {
                    // The overload that takes PowerUpObject is used only when one is assigned.
                    if (PowerUpObject) other.GetComponent<PlayerControl>().PowerUpCollected(PowerUpType, PowerUpObject, PowerUpSprite);
                    else other.GetComponent<PlayerControl>().PowerUpCollected(PowerUpType, PowerUpSprite);
                    PowerUp_photonview.RPC("CollectedMultiplayer", PhotonTargets.All);
                }
            }
			else{
				if (PowerUpObject) other.GetComponent<PlayerControl>().PowerUpCollected(PowerUpType, PowerUpObject, PowerUpSprite);
				else other.GetComponent<PlayerControl>().PowerUpCollected(PowerUpType, PowerUpSprite);
				GetComponent<Animator>().SetTrigger("IsCollected");
				sp.SetActive(false);
				isCollected = true;
				StateUpdate();
				AudioController.instance.PlaySoundCrash();
			}
        }
        // Bots apply the pickup on this client in every game mode.
        if (other.tag == "Bot")
        {
			if (PowerUpObject) other.GetComponent<PlayerControl>().PowerUpCollected(PowerUpType, PowerUpObject, PowerUpSprite);
			else other.GetComponent<PlayerControl>().PowerUpCollected(PowerUpType, PowerUpSprite);
			GetComponent<Animator>().SetTrigger("IsCollected");
            isCollected = true;
            StateUpdate();
			sp.SetActive(false);
        }
	}

	[PunRPC]
	public void CollectedMultiplayer(){
		GetComponent<Animator>().SetTrigger("IsCollected");
		isCollected = true;
		StateUpdate();
		AudioController.instance.PlaySoundCrash();
		sp.SetActive(false);
	}
	 
	public void StateUpdate()
	{
		if (isCollected)
		{
            
			GetComponent<BoxCollider2D>().enabled = false;
			StartCoroutine(RenderersView(false, 0.3f));
		}
		else
		{
			GetComponent<BoxCollider2D>().enabled = true;
            StartCoroutine(RenderersView(true, 0f));
			sp.SetActive(true);
		}
	}

    IEnumerator RenderersView(bool show, float delay)
    {
        yield return new WaitForSeconds(delay);
        GetComponent<SpriteRenderer>().enabled = show;
        if (!show)
        {
            // Cleared before the wait so the delayed StateUpdate takes the restore branch; the
            // collider is already off, so no trigger arrives meanwhile. With the default
            // respawnTime of 3 the pickup returns about 3.3 s after collection.
            isCollected = false;
            Invoke("StateUpdate", respawnTime);
        }
    }

}
