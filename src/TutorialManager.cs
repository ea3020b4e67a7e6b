/*
 * Runs the tutorial's start lights as TarainManager does in a race: starts the player's countdown,
 * slides the lights in, shows red, yellow and green as PlayerControl counts down, and slides them
 * out once HideSignal is set. LoadMainMenu is the tutorial's way out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialManager : MonoBehaviour
{
    public static TutorialManager instance;

    public GameObject Signals;
    public Sprite green, yellow, Gray, Red;
    public bool showSignal, HideSignal;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        GameObject.FindWithTag("Player").GetComponent<PlayerControl>().IsCountingDown = true;
        showSignal = true;
    }

    void Update()
    {
        if (showSignal)
        {
            if (Signals.transform.localPosition.y > 3.44f)
            {
                Signals.transform.localPosition -= new Vector3(0, 5 * Time.deltaTime, 0);
            }
            else
            {
                showSignal = false;
            }
        }
        if (HideSignal)
        {
            if (Signals.transform.localPosition.y < 7.9f)
            {
                Signals.transform.localPosition += new Vector3(0, 10 * Time.deltaTime, 0);
            }
            else
            {
                HideSignal = false;
            }
        }
    }

    // count 2: red, 1: yellow, 0: green (lights 0, 1, 2 of Signals); the rest gray.
    public void UpdateSignals(int count)
    {
        if (count < 0 || count > 2)
        {
            return;
        }
        Sprite[] lit = { Red, yellow, green };
        int on = 2 - count;
        if (Signals.transform.GetChild(on).GetComponent<SpriteRenderer>().sprite != lit[on])
        {
            AudioController.instance.PlayBeepSound();
        }
        for (int i = 0; i < 3; i++)
        {
            Signals.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = (i == on) ? lit[i] : Gray;
        }
    }

    public void LoadMainMenu()
    {
        AudioController.instance.Click();
        SceneManager.LoadScene("MainMenu");
    }
}
