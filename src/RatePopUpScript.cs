using UnityEngine;
using UnityEngine.UI;

public class RatePopUpScript : MonoBehaviour
{
	[Header ("Rate Pop Up")]
	public GameObject ratePopup;

	/// <summary>
	/// Determine whether this instance is rate popup.
	/// </summary>
	/// <returns><c>true</c> if this instance is rate popup; otherwise, <c>false</c>.</returns>
	public bool RatePopupCriteria ()
	{
		int numberOfRaces = PlayerPrefs.GetInt ("missionsPlayed", 0);
		numberOfRaces++;
		PlayerPrefs.SetInt ("missionsPlayed", numberOfRaces);
		PlayerPrefs.Save ();
		if (PlayerPrefs.GetInt ("Rated", 0) == 0 && numberOfRaces % 2 == 0) {
			return true;
		} else {	
			return false;
		}
	}

	/// <summary>
	/// Checks the and show popup.
	/// </summary>
	/// <returns><c>true</c>, if and show popup was checked, <c>false</c> otherwise.</returns>
	public bool CheckAndShowPopup ()
	{
		int numberOfgames = PlayerPrefs.GetInt ("missionsPlayed", 0);
		numberOfgames++;
		if (PlayerPrefs.GetInt ("Rated", 0) == 0 && numberOfgames % 2 == 0) {
			ShowRatePopup ();
			PlayerPrefs.SetInt ("missionsPlayed", numberOfgames);
			PlayerPrefs.Save ();
			return true;
		} else {	
			PlayerPrefs.SetInt ("missionsPlayed", numberOfgames);
			PlayerPrefs.Save ();
			return false;
		}
	}

	/// <summary>
	/// Shows the rate popup.
	/// </summary>
	public void ShowRatePopup ()
	{
		ratePopup.SetActive (true);

	}

	/// <summary>
	/// Rates the yes pressed.
	/// </summary>
	public void RateYesPressed ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL (PlayerData.SharedObject ().googlePlayURL);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL (PlayerData.SharedObject ().appleAppStoreURL);

		} else {
			Application.OpenURL (PlayerData.SharedObject ().otherURL);

		}
		ratePopup.SetActive (false);
		PlayerPrefs.SetInt ("Rated", 1);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Rates the no pressed.
	/// </summary>
	public void RateNoPressed ()
	{
		ratePopup.SetActive (false);
		GetComponent<Image> ().enabled = false;
	}
}
