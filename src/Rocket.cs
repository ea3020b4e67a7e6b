/*
 * Flies a rocket along x for LifeTime seconds with a flickering flame, then blasts it, and applies
 * RocketHit when it hits another racer. In single-player every check runs locally. In multiplayer
 * only the client owning the hit racer's PhotonView sends RocketHit and the DestroYRocket blast to
 * all clients, so one client decides each hit. DestroYRocket only stops and animates the rocket,
 * while DestroyeRocket removes the object.
 */
using UnityEngine;

public class Rocket : MonoBehaviour {

	public float LifeTime;
	public float speed;
	/// <summary>
	/// Frames to wait between flame toggles; a toggle happens every FramesToSkip + 1 frames, so a
	/// value of 2 toggles every third frame.
	/// </summary>
	public int FramesToSkip;

	Transform Flame;
	int FrameCounter;
	bool Scaleup;
	bool IsOnServer;

	PhotonView Rocket_PhotonView;
    Animator Rocket_Animator;
    /// <summary>
    /// Cleared by DestroYRocket, which stops flight and flicker for the rest of the rocket's life.
    /// </summary>
    bool move=true;
	public GameObject owner;
    // Use this for initialization
    void Awake () {
        Rocket_Animator = GetComponent<Animator>();
        if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            Rocket_PhotonView = GetComponent<PhotonView>();
        }
	}
    private void Start()
    {
        Flame = transform.GetChild(0);
        FrameCounter = FramesToSkip;
        if (PhotonNetwork.isMasterClient)
        {
            IsOnServer = true;
        }
    }
    
    // Update is called once per frame
    void Update () {
        if (move)
        {
            if (LifeTime > 0)
            {
                // A negative speed flies the rocket toward -x.
                transform.position += new Vector3(speed * Time.deltaTime, 0, 0);
                LifeTime -= Time.deltaTime;
            }
            else
            {
                // The call sets move to false, so this branch runs only once.
                DestroYRocket();
            }
            if (FrameCounter == 0)
            {
                FrameCounter = FramesToSkip;
                // Scaleup starts false, so the first toggle shrinks the flame by 0.15 and tilts it
                // to -3 degrees; the next restores it and tilts it to +3, and so on.
                if (Scaleup)
                {
                    Flame.localScale += new Vector3(0.15f, 0, 0);
                    Flame.localEulerAngles = new Vector3(0, 0, 3);
                    Scaleup = false;
                }
                else
                {
                    Flame.localScale -= new Vector3(0.15f, 0, 0);
                    Flame.localEulerAngles = new Vector3(0, 0, -3);
                    Scaleup = true;
                }
            }
            else
                FrameCounter--;
        }

    }

	public void DestroyeRocket(){
		if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_SinglePlayer)
        {
			Destroy(gameObject);
        }
        else
        {
            // In networked play, only a rocket with an owner set is removed across the network.
            if(owner != null)
                PhotonNetwork.Destroy(gameObject);
        }
	}


	[PunRPC]
	void DestroYRocket(){

        if(NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_Multiplayer && owner != null && owner.tag == "Player")
            AudioController.instance.RocketBlast();

        // The collider goes off first so the blasting rocket can't trigger another hit.
        GetComponent<Collider2D>().enabled = false;
        Rocket_Animator.SetTrigger("Blast");
        move = false;
	}

	private void OnTriggerEnter2D(Collider2D other)
    {
        if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_SinglePlayer)
        {
			if ((other.tag == "Player" || other.tag == "Bot") )
            {
				// The firing racer is skipped, so a rocket never hits its owner.
				if( other.gameObject != owner) {
	                if (other.tag == "Player")
					{
	                    other.GetComponent<PlayerControl>().RocketHit();
	                    DestroYRocket();
						AudioController.instance.RocketBlast();
	                }else
					{
	                    other.GetComponent<PlayerControl>().RocketHit();
	                    DestroYRocket();
						// A bot hit plays the blast sound only for a rocket fired by the player.
						if(owner.tag=="Player"){
							AudioController.instance.RocketBlast();
						}
	                }
				}
            }
			if (other.gameObject.tag == "Ground")
            {
               // Hitting the ground removes the rocket without the blast animation.
               DestroyeRocket();
            }
        }else
        {
            if (other.tag == "Player")
            {
                if (owner != null && other.gameObject == owner) return;
                // Every client sees the trigger, so the isMine check leaves one sender per hit.
                if (other.GetComponent<PlayerControl>().m_PhotonView.isMine)
                {
                    other.GetComponent<PlayerControl>().m_PhotonView.RPC("RocketHit", PhotonTargets.All);
                     AudioController.instance.RocketBlast();
                    Rocket_PhotonView.RPC("DestroYRocket", PhotonTargets.All);
                }
            }
            else if(other.tag == "Bot")
            {
                if (owner != null && other.gameObject == owner) return;
                 if (other.GetComponent<PlayerControl>().m_PhotonView.isMine)
                {
                     other.GetComponent<PlayerControl>().m_PhotonView.RPC("RocketHit", PhotonTargets.All);
                    Rocket_PhotonView.RPC("DestroYRocket", PhotonTargets.All);
                }
            }
            else if (other.tag == "Ground")
            {
                if (owner != null)
                {
                    Rocket_PhotonView.RPC("DestroYRocket", PhotonTargets.All);
                }
            }
        }
    }
}
