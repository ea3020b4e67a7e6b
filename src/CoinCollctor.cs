/*
 * A coin or gem pickup. The first Player or Bot to enter its trigger adds one to the coin or gem
 * count on the Position component in that object's children. For the Player only, it also
 * increments the stored PlayerData totals and plays a sound. The pickup then disables its
 * collider, drifts away and is destroyed one second later.
 */
using UnityEngine;

public class CoinCollctor : MonoBehaviour {
    [System.Serializable]
    public enum CollectType
    {
        Coin,
        Gem
    }
    public CollectType _collectType;
    public float Speed;
    public bool IsCollected;

	void Update () {
		if (IsCollected)
			transform.position += new Vector3 (Speed*2 * Time.deltaTime, Speed * Time.deltaTime);		
	}

	public void Collected () {
		Destroy(gameObject);
	}

	void OnTriggerEnter2D(Collider2D other){
		if (other.tag == "Player" || other.tag == "Bot") {
			// IsCollected keeps a pickup from being counted twice when two colliders enter before
			// the collider is disabled.
			if (!IsCollected) {
				IsCollected = true;
                if (_collectType== CollectType.Coin)
                {
                    other.GetComponentInChildren<Position>().coin++;
                        if (other.tag == "Player")
                        {
                            PlayerData.SharedObject().SetNumberOfCoins(PlayerData.SharedObject().GetNumberOfCoins() + 1);
						AudioController.instance.CoinCollect();
                    }
                }
                else if (_collectType == CollectType.Gem)
                {

                    other.GetComponentInChildren<Position>().gem++;
                    if (other.tag == "Player")
                    {
                        PlayerData.SharedObject().SetNumberOfGems(PlayerData.SharedObject().GetNumberOfGems() + 1);
					AudioController.instance.DiamondCollect();
                    }
                }
                Invoke ("Collected", 1f);
				GetComponent<Collider2D>().enabled=false;
			}
		}
	}

}
