/*
 * Moves this object from startPoint toward EndPoint at speed units per second. Once it is within
 * 0.1 of the end, it jumps back to the start, so the movement loops endlessly.
 */
using UnityEngine;

public class MenuGoldenShiekh : MonoBehaviour
{
    public Transform startPoint;
    public Transform EndPoint;
    public float speed = 300f;
	// Use this for initialization
	void Start ()
    {
        transform.position = startPoint.position;
    }
	
	void FixedUpdate ()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so with a step of 0.02 s and
        // a speed of 300, each step moves 6 units.
        transform.position = Vector3.MoveTowards(transform.position, EndPoint.position, speed * Time.deltaTime);
        float distance = Vector3.Distance(transform.position, EndPoint.position);
        if (distance <= 0.1f)
        {
           
            transform.position = startPoint.position ;
        }

       
    }
}
