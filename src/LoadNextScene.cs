/*
 * Loads the scene named Gameplay half a second after this object starts.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class LoadNextScene : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        Invoke("LoadGameplayScene", 0.5f);
	}

    void LoadGameplayScene()
    {
        SceneManager.LoadScene("Gameplay"); 
    }
}
