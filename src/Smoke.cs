/*
 * Runs a smoke cloud that bobs in place until it dissolves after timeToStay seconds, or sticks to
 * the first other racer it touches. Wait must be called to turn on the collider and start the bob.
 * A hit calls SmoketHit and pins the smoke to the racer, half transparent, for 1 s; it then
 * detaches and dissolves at once.
 */
using UnityEngine;
using DG.Tweening;

public class Smoke : MonoBehaviour {


	public Animator smokeAnim;
	public CircleCollider2D collider;
	public PlayerControl pC;
	public bool jobDone;

    public float timeToStay = 7;

	public void Destroy(){
		Destroy(gameObject);
	}

    public void Wait()
    {
        collider.enabled = true;
        TweenParams tweenParams = new TweenParams().SetLoops(-1).SetEase(Ease.InOutQuad);

        Sequence mySequence = DOTween.Sequence().SetAs(tweenParams);
        mySequence.Append(transform.DOBlendableMoveBy(new Vector3(0, 0.125f, 0), 1));
        mySequence.Append(transform.DOBlendableMoveBy(new Vector3(0, -0.125f, 0), 1));

        Invoke("Dissolve", timeToStay);
    }

	public void Dissolve(){
		GetComponent<SpriteRenderer> ().color = new Vector4 (1, 1, 1, 1);
        smokeAnim.ResetTrigger("dissolve");
		smokeAnim.SetTrigger("dissolve");
	}

	void OnTriggerEnter2D(Collider2D other){
		// jobDone limits the smoke to a single hit, and its own racer pC is ignored.
		if (jobDone) return;
		
		if (other.tag == "Player" || other.tag == "Bot") {

			if (other.GetComponent<PlayerControl> () == pC) {
				Debug.Log ("Collision with parent");
				return;
			}

			jobDone = true;

			other.GetComponent<PlayerControl> ().SmoketHit ();
			transform.SetParent (other.gameObject.transform);
			transform.localPosition = new Vector3 (-2.47f, 0.09f, -2);
			GetComponent<SpriteRenderer> ().color = new Vector4 (1, 1, 1, 0.5f);

			Invoke ("ResetParent", 1f);
		}
	}
	void ResetParent(){
		gameObject.transform.parent=null;

		CancelInvoke ("Dissolve");
		Dissolve ();
	}
}
