/*
 * Birds stay perched until a player or another bird enters a trigger. The bird that is hit first
 * then asks its generator to launch the whole flock upward.
 */
using UnityEngine;
using DG.Tweening;

public class Bird : MonoBehaviour
{
    public Animator anim;
    public BirdGenerator _parent;
    public bool _workDone = false;

    public void Fly()
    {
        anim.SetTrigger("fly");
        // The bird climbs 15 to 20 units, drifts up to 2 units sideways, and takes 2.5 to 4
        // seconds to get there.
        transform.DOMove(new Vector3(transform.position.x + Random.Range(-2f, 2f), transform.position.y + Random.Range(15f, 20f), transform.position.z), Random.Range(2.5f, 4f));
    }
    public void OnTriggerEnter2D(Collider2D collision)
    {
        // _workDone makes the reaction happen once, so later overlaps are ignored.
        if(_workDone)
        {
            return;
        }
        if(collision.gameObject.tag == "Player" || collision.gameObject.tag == "Bird")
        {
            AudioController.instance.BirdsFlap();
            _workDone = true;
            _parent.FlyAll();
        }
    }
}
