using UnityEngine;

public class parallaxing : MonoBehaviour
{
    public float ParallaxingSpeed;
    // Use this for initialization
    void Start ()
	{

    }
	
	// Update is called once per frame
	void Update ()
	{
        transform.localPosition -= new Vector3(ParallaxingSpeed * Time.deltaTime, 0, 0);
    }
}
