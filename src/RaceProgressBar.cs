/*
 * Holds the list of RaceProgress icons shown on the progress bar.
 */
using UnityEngine;

public class RaceProgressBar : MonoBehaviour {

	public RaceProgress[] Icons;

}
