/*
 * Keeps one GameData object alive across scene loads. QuickRace picks character 1 and loads the
 * Gameplay scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameData : MonoBehaviour
{
    public int Characterno;
    private static GameData _instance;

    public void QuickRace()
    {
        Characterno = 1;
        SceneManager.LoadScene("Gameplay");
    }

    public static GameData instance
    {
        get
        {
            // The lazy lookup needs a GameData to exist in the loaded scene.
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameData>();
                DontDestroyOnLoad(_instance.gameObject);
                return _instance;
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != _instance)
        {
            Destroy(gameObject);
        }

    }
}
