/*
 * The ice power-up's projectile. Flies along x for LifeTime seconds and freezes the first racer
 * other than its owner that it touches (IceHit, sent as an RPC by the hit racer's owner online),
 * then goes.
 */
using UnityEngine;

public class Ice : MonoBehaviour {

	public float LifeTime = 2;
	public float speed = 20;
	public GameObject owner;
	bool hit;

	void Update () {
		transform.position += new Vector3(speed * Time.deltaTime, 0, 0);
		LifeTime -= Time.deltaTime;
		if (LifeTime < 0)
		{
			DestroyIce();
		}
	}

	void DestroyIce()
	{
		if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_SinglePlayer)
		{
			Destroy(gameObject);
		}
		else if (owner != null)
		{
			// Only the firing client has the owner set, so one client removes it for all.
			PhotonNetwork.Destroy(gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (hit || (other.tag != "Player" && other.tag != "Bot") || other.gameObject == owner)
		{
			return;
		}
		hit = true;
		PlayerControl racer = other.GetComponent<PlayerControl>();
		if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_SinglePlayer)
		{
			racer.IceHit();
		}
		else if (racer.m_PhotonView.isMine)
		{
			racer.m_PhotonView.RPC("IceHit", PhotonTargets.All);
		}
		DestroyIce();
	}
}
