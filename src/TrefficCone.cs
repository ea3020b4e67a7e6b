/*
 * Knocks the cone away the first time a Player or Bot touches it. The cone moves to layer 15,
 * disables its capsule collider and gets a spin plus a random upward impulse, and Hit stops any
 * repeat knock.
 */
using UnityEngine;

public class TrefficCone : MonoBehaviour
{
    public bool Hit;

    // Update is called once per frame
    void Update()
    {
    }


    public void Destroy()
    {
        Destroy(this.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Player" || coll.gameObject.tag == "Bot")
        {
            if (!Hit)
            {
                gameObject.layer = 15;
                GetComponent<CapsuleCollider2D>().enabled = false;
                GetComponent<Rigidbody2D>().AddTorque(9f, ForceMode2D.Impulse);
                GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-5f, 7f), Random.Range(5, 10)), ForceMode2D.Impulse);
                Hit = true;
            }
        }
    }


}
