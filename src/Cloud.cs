/*
 * Cycles a hazard cloud between idle and active on two timers and shocks players or bots that
 * touch it while active. In single player, Update flips Isactive locally and drives the Animator's
 * IsActive bool. In multiplayer only the client owning the PhotonView counts time. That client
 * sends ActivateCloud or DeActivateCloud to all clients, and each handler sets the same state and
 * resets the timer.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    /// <summary>
    /// activeTime is how many seconds the cloud stays active, and inActiveTime is how long it idles
    /// before switching on.
    /// </summary>
    public float activeTime;
    public float inActiveTime;
    private float timer;

    /// <summary>
    /// This is fetched only in multiplayer mode, and Update reads it only in that mode.
    /// </summary>
    private PhotonView Cloud_PhotonView;
    private Animator Cloud_Animator;
    public bool Isactive;
    private bool thunder = false;

    private void Awake()
    {
        Cloud_Animator = GetComponent<Animator>();

        if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_Multiplayer)
        {
            Cloud_PhotonView = GetComponent<PhotonView>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_Multiplayer)
        {
            // Non-owning clients never count time; they change state only when the owner's RPC
            // arrives.
            if (Cloud_PhotonView.isMine)
            {
                if (!Isactive)
                {
                    timer += Time.deltaTime;

                    if (timer >= inActiveTime)
                    {
                        // The timer is reset inside the RPC handler, not here.
                        Cloud_PhotonView.RPC("ActivateCloud", PhotonTargets.All);
                    }
                }
                else if (Isactive)
                {
                    timer += Time.deltaTime;

                    if (timer >= activeTime)
                    {
                        Cloud_PhotonView.RPC("DeActivateCloud", PhotonTargets.All);
                    }
                }
            }
        }
        else
        {
            if (!Isactive)
            {
                timer += Time.deltaTime;

                if (timer >= inActiveTime)
                {
                    Isactive = true;
                    Cloud_Animator.SetBool("IsActive", Isactive);
                    // Resetting to zero starts the next phase counting from nothing, and any
                    // overshoot from the last frame is dropped.
                    timer = 0.0f;
                }
            }
            else if (Isactive)
            {
                timer += Time.deltaTime;

                if (timer >= activeTime)
                {
                    Isactive = false;
                    Cloud_Animator.SetBool("IsActive", Isactive);
                    timer = 0.0f;
                }
            }
        }
    }

    [PunRPC]
    void DeActivateCloud()
    {
        Isactive = false;
        Cloud_Animator.SetBool("IsActive", Isactive);
        timer = 0.0f;
    }

    [PunRPC]
    void ActivateCloud()
    {
        Isactive = true;
        Cloud_Animator.SetBool("IsActive", Isactive);
        timer = 0.0f;
    }

    void DeactivateCloude()
    {

    }

    /// <summary>
    /// Applies the off state on this client only, without sending an RPC.
    /// </summary>
    void Deactivate()
    {
        DeActivateCloud();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (Isactive)
        {
            if (other.tag == "Player")
            {
                // In any mode other than single player, only the client that owns the touched
                // player sends Shock to all clients. That client alone plays the sound.
                if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
                {
                    if (other.GetComponent<PhotonView>().isMine)
                    {
                        other.GetComponent<PhotonView>().RPC("Shock", PhotonTargets.All);
                        AudioController.instance.ElectricShock();
                    }
                }
                else
                {
                    other.GetComponent<PlayerControl>().Shock();
                    AudioController.instance.ElectricShock();
                }
            }
            else if (other.tag == "Bot")
            {
                // Bots are shocked directly, with no network call and no sound, in every mode.
                other.GetComponent<PlayerControl>().Shock();
            }
        }
    }
}
