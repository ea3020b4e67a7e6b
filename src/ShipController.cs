/*
 * Sails a boat across the scene and wraps it from one side to the other at x = 11 or -11, with a
 * fresh random depth on each pass.
 */
using UnityEngine;

public class ShipController : MonoBehaviour
{
	public float Speed;
	public ShipType _type;
	public Directions _CurrentDirection;

	public enum Directions {
		leftToRight,rightToLeft

	}

    public enum ShipType
    {
        Boat, Cruiseship, MotorBoat
    }

	// Use this for initialization
	void Start()
    {
		// Each ship starts on the edge it leaves by, so the first Update wraps it to its entry
		// edge.
		if(_CurrentDirection == Directions.rightToLeft)
        {
            // y and z share one random value between -2 and -1.
            float z = Random.Range(-1f, -2f);
            transform.localPosition = new Vector3(-11, z, z);
		} else {
            float z = Random.Range(-1f, -2f);
            transform.localPosition = new Vector3(11, z, z);
        }
		
	}
	
	// Update is called once per frame
	void Update()
    {
		if(_CurrentDirection == Directions.leftToRight)
        {
			transform.localPosition += new Vector3(Speed * Time.deltaTime, 0, 0);
            if(transform.localPosition.x > 11) {
                float z = Random.Range(-1f, -2f);
                transform.localPosition = new Vector3(-11, z, z);
            }
        } else if(_CurrentDirection == Directions.rightToLeft)
        {
            transform.localPosition -= new Vector3(Speed * Time.deltaTime, 0, 0);
            if(transform.localPosition.x < -11) {
                float z = Random.Range(-1f, -2f);
                transform.localPosition = new Vector3(11, z, z);
            }
        }
	}
}
