/*
 * Scrolls two UI image layers sideways every frame by movingSpeed, which ranges from -2 to 0, so
 * they move left. Their starting x positions are recorded in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackGroundAnimation : MonoBehaviour
{
	public Image firstLayer, secondLayer;

	[Range(-2f,0f)]
	public float movingSpeed;

	public float firstLayerInitialX, secondLayerInitialX;

	void Start ()
	{
		firstLayerInitialX = firstLayer.transform.position.x;
		secondLayerInitialX = secondLayer.transform.position.x;
	}

	void Update ()
	{
		// When the first layer's world x passes -Screen.width/2, both layers jump back together,
		// which keeps their spacing. The step is per frame and not scaled by time, so the speed
		// depends on the frame rate.
		if (firstLayer.transform.position.x < -(Screen.width/2)) 
		{
			firstLayer.transform.position = new Vector3(firstLayerInitialX, firstLayer.transform.position.y, firstLayer.transform.position.z);

			secondLayer.transform.position = new Vector3(secondLayerInitialX, secondLayer.transform.position.y, secondLayer.transform.position.z);
		}

		firstLayer.transform.Translate (movingSpeed, 0, 0);
		secondLayer.transform.Translate (movingSpeed, 0, 0);
	}
}
