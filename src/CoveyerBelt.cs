/*
 * Animates a conveyor belt by spinning its two wheel children and sliding an arrow marker, and
 * boosts any player or bot entering its trigger. In single player the boost is applied directly.
 * Otherwise the client owning the touched racer sends InitiateBoost to all clients, so the boost
 * runs on every client.
 */
using UnityEngine;

public class CoveyerBelt : MonoBehaviour
{
    public GameObject frontwheel;
    public GameObject rarewheel;
    public GameObject Arrow1;
    public GameObject Arrow2;
    public GameObject Arrow;
    public float WheelRotationSpeed;
    // Use this for initialization
    void Awake()
    {
        // This replaces any Inspector assignment with children 3 and 2, so the prefab must keep
        // its wheels at those child positions.
        frontwheel = transform.GetChild(3).gameObject;
        rarewheel = transform.GetChild(2).gameObject;
    }
    void Update()
    {
        if (frontwheel == null || rarewheel == null)
        {
            return;
        }
        // Both wheels turn by the same angle per second, scaled by frame time so speed does not
        // depend on frame rate.
        frontwheel.transform.Rotate(0f, 0f, WheelRotationSpeed * Time.deltaTime);
        rarewheel.transform.Rotate(0f, 0f, WheelRotationSpeed * Time.deltaTime);

        // The arrow moves right at 5 units per second and jumps back to x = -2 once past 2.5. That
        // loops about every 0.9 s, since 4.5 / 5 = 0.9.
        if (Arrow.transform.localPosition.x > 2.5f)
        {
            // The local z is forced to 0 on each wrap.
            Arrow.transform.localPosition = new Vector3(-2.0f, Arrow.transform.localPosition.y, 0f);
        }

        Arrow.transform.localPosition += new Vector3(5.0f * Time.deltaTime, 0f, 0f);
    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            PlayerControl plr = other.GetComponent<PlayerControl>();

            if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
            {
                if (plr.m_PhotonView.isMine)
                {
                    plr.m_PhotonView.RPC("InitiateBoost", PhotonTargets.All);
                    AudioController.instance.BeltSpeedUp();
                }
            }
            else
            {
                plr.InitiateBoost();
                AudioController.instance.BeltSpeedUp();
            }
        }
        else if (other.tag == "Bot")
        {
            PlayerControl plr = other.GetComponent<PlayerControl>();
            if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
            {
                // Only the owning client sends the RPC, so each bot boost is sent once, and bots
                // get no sound.
                if (plr.m_PhotonView.isMine)
                {
                    plr.m_PhotonView.RPC("InitiateBoost", PhotonTargets.All);
                }
            }
            else
            {
                plr.InitiateBoost();
            }
        }
    }
}
