/*
 * StartLoad keeps the screen awake and runs SwitchToMenu half a second later. On the first launch
 * it resets PlayerData and saves the launch flag, then it loads the tutorial scene until the
 * tutorial flag is set, and MainMenu after that.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Splash : MonoBehaviour
{
 

	public void StartLoad () {
		Invoke("SwitchToMenu", 0.5f);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

    }

    public void SwitchToMenu()
    {
        if (PlayerPrefs.GetInt("FirstNMA_2_Launch", 0) == 0)
        {
            PlayerPrefs.SetInt("FirstNMA_2_Launch", 1);
            PlayerData.SharedObject().ResetToDefault();

        }
        PlayerPrefs.SetInt("FirstPlay", PlayerPrefs.GetInt("FirstPlay") + 1);
        PlayerPrefs.Save();

        if (PlayerPrefs.GetInt("NMA_2_TutorialPlayed", 0) == 0)
        {
            SceneManager.LoadScene("tutorialScene");
        }
        else
        {
            SceneManager.LoadScene("MainMenu");
        }

    }
}
