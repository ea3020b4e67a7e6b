// External Library
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the race track from a CSV level file, spawns the local racer and AI bots, and runs the
/// start-light signals, the HUD counters, pause and menu navigation. In single player, Start builds
/// everything locally. In multiplayer, GenerateTerainMultiPlayer lays the local track and Photon
/// events drive the countdown and race start.
/// </summary>
public class TarainManager : MonoBehaviour
{
    public GameObject[] PathPrefabs;

    public Text Status;
    public GameObject Mine, gameover, GamePause, MultiGamePause;


    ///colour--change
    public GameObject Signals;
    public Sprite green, yellow, Gray, Red;
    public bool showSignal, HideSignal;
    public int CurrentPowerUp;
    public Sprite[] PowerUpSprites;
    public Image CurrentPowerUpSprite;
    /// <summary>
    /// Set in Awake by the first instance to wake; the instance getter falls back to
    /// FindObjectOfType when it is still null.
    /// </summary>
    private static TarainManager _instance;
    public CustomOnJoinedInstantiate config;
    public static TarainManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TarainManager>();

                return _instance;
            }
            return _instance;
        }
    }
    /// <summary>
    /// Rows whose PrefNo is 9 or 15 to 24 go to TerainNetwork and all other rows go here; in
    /// multiplayer only these rows are spawned locally.
    /// </summary>
    public List<TerainData> Terain = new List<TerainData>();
    /// <summary>
    /// In multiplayer these rows are spawned once by the master client in OnEvent code 0, so every
    /// client sees the same objects; in single player GenerateTerain spawns them locally.
    /// </summary>
    public List<TerainData> TerainNetwork = new List<TerainData>();
    public string csvName = "City1";
    /// <summary>
    /// Base gem reward per finishing place, indexed by place minus one in ShowGemMultiplierAd, so
    /// places 1 to 4 are valid.
    /// </summary>
    public int[] positionGems = { 15, 5, 5, 5 };
    public GameObject terrainP;
    public GameObject gameHUD;
    public Transform spawnPos;



    public GameObject[] Player;
    public GameObject[] AiBots;

    /// <summary>
    /// Filled by GenerateBots or GenerateMultiplayerBots; AiBotStartRace walks it, so with bots
    /// disabled it has length zero and nothing starts.
    /// </summary>
    PlayerControl[] AiBotsControl;
    public PositionCalculator positionManager;
    public GameObject RaceProgress;
    public GameObject NotEnoughGemsPanel;
    public RaceProgressBar raceProgressBar;
    public Text coins, gems;
    public GameObject[] environments;
    public GameObject pauseBtn, homeBtn;

    public RatePopUpScript ratePopupScript;
    public GameObject iconPrefab;
    public GameObject disconnectPanel;
    int index;
    /// <summary>
    /// Latched true once Mine exists outside single player; after that, Update treats Mine becoming
    /// null as a lost connection.
    /// </summary>
    public bool CheckInternet;
    public GameObject coinAnim, gemAnim;

    /// <summary>
    /// Creates a progress icon under raceProgressBar, links it to the racer's Position component
    /// and marks it as the local racer or not.
    /// </summary>
    public void AssignRaceProgressIcon(GameObject _Mine, bool isMine)
    {

        Position myPosition = _Mine.GetComponentInChildren<Position>();
        GameObject icon = Instantiate(iconPrefab, raceProgressBar.transform);
        RaceProgress raceProgressIcon = icon.GetComponent<RaceProgress>();
        raceProgressIcon.RaceProgParent = raceProgressBar.gameObject;
        myPosition.raceProgress = raceProgressIcon;
        icon.SetActive(true);
        myPosition.SetRaceProgressImage(isMine);
        index++;
    }

    /// <summary>
    /// Counts the race locally for every user and also on the web service for non-Guest users, then
    /// builds the track; the reply to UpdateRaces arrives through the handlers subscribed in Awake.
    /// </summary>
    void Start()
    {
        disconnectPanel.SetActive(false);
        Time.timeScale = 1;
        PlayerData.SharedObject().cameFromGame = true;
        PlayerData.SharedObject().SetNumberOfRacesForEasyMapSelection(PlayerData.SharedObject().GetNumberOfRacesForEasyMapSelection() + 1);
        PlayerPrefs.Save();
        if (PlayerData.SharedObject().GetUserName() != "Guest")
        {
            PlayerData.SharedObject().SetNumberOfRaces(PlayerData.SharedObject().GetNumberOfRaces() + 1);
            PlayerPrefs.Save();
            NMA2_WebServices.Api.UpdateRaces(PlayerData.SharedObject().GetUserId(), PlayerData.SharedObject().GetCurrentGameLevel(), PlayerData.SharedObject().GetNumberOfRaces());
        }

        GenerateTerain();

        // Only fills positionManager when the inspector left it empty, by looking up the object
        // tagged PositionManager.
        if (!positionManager)
        {
            positionManager = GameObject.FindWithTag("PositionManager").GetComponent<PositionCalculator>();
        }
    }

    /// <summary>
    /// Removes the handlers added in Awake; the mode check matches Awake, so OnEvent is removed
    /// only in the mode where it was added.
    /// </summary>
    void OnDisable()
    {
        NMA2_WebServices.onUpdateRacesComplete -= NMA2_WebServices_OnUpdateRacesComplete;
        NMA2_WebServices.onUpdateRacesFailed -= NMA2_WebServices_OnUpdateRacesFailed;

        NMA2_WebServices.onPushScoresComplete -= NMA2_WebServices_OnPushScoresComplete;
        NMA2_WebServices.onPushScoresFailed -= NMA2_WebServices_OnPushScoresFailed;

        if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            PhotonNetwork.OnEventCall -= this.OnEvent;
        }
    }

    /// <summary>
    /// These web service handlers only log the outcome; nothing in the game depends on the reply.
    /// </summary>
    private void NMA2_WebServices_OnPushScoresComplete(string responce)
    {
        Debug.Log("Response: " + responce);

    }

    private void NMA2_WebServices_OnUpdateRacesComplete(string responce)
    {
        Debug.Log("Response: " + responce);
    }

    private void NMA2_WebServices_OnUpdateRacesFailed(string response)
    {
        Debug.Log("NMA2_WebServices_OnUpdateRacesFailed");
    }

    private void NMA2_WebServices_OnPushScoresFailed(string response)
    {
        Debug.Log("NMA2_WebServices_OnPushScoresFailed");
    }


    /// <summary>
    /// Runs every frame to detect disconnects, slide the signal lights in or out, and refresh the
    /// coin and gem text from PlayerData.
    /// </summary>
    void Update()
    {
        #region Changing the colour of Signals
        if (Mine != null && NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            CheckInternet = true;
        }

        if (CheckInternet && Mine == null)
        {
            DisconnectDueToNetwork();
        }

        // Slides the lights down at 5 units per second until local y reaches 3.44. From 7.9, the
        // hide limit, that takes about 4.46 / 5 ≈ 0.9 s.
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
        // Slides the lights up at twice the show speed until y reaches 7.9, about 0.45 s from
        // 3.44.
        if (HideSignal)
        {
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
        #endregion
        coins.text = PlayerData.SharedObject().GetNumberOfCoins().ToString();
        gems.text = PlayerData.SharedObject().GetNumberOfGems().ToString();
    }

    /// <summary>
    /// Shows red on child 0 for 2, yellow on child 1 for 1, and green on child 2 for 0, greying the
    /// other two; any other count changes nothing. The beep plays only when the lit light's sprite
    /// actually changes, so repeated calls with the same count stay silent. Signals needs at least
    /// three children with SpriteRenderer.
    /// </summary>
    public void UpdateSignals(int count)
    {
        if (count == 2)
        {
            if (Signals.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name != Red.name)
            {
                AudioController.instance.PlayBeepSound();
            }


            Signals.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Red;
            Signals.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = Gray;
            Signals.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = Gray;

        }
        else if (count == 1)
        {

            if (Signals.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite.name != yellow.name)
            {
                AudioController.instance.PlayBeepSound();
            }

            Signals.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Gray;
            Signals.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = yellow;
            Signals.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = Gray;
        }
        else if (count == 0)
        {

            if (Signals.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite.name != green.name)
            {
                AudioController.instance.PlayBeepSound();
            }


            Signals.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Gray;
            Signals.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = Gray;
            Signals.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = green;

        }
    }

    /// <summary>
    /// Maps theme 0 to CityDay, 1 to CityNight and any other value to JungleDay. The mode's integer
    /// value then indexes environments, which Awake fully deactivates, so only the chosen
    /// environment ends up active.
    /// </summary>
    void SetUpEnvironment(int Theme)
    {
        if (Theme == 0)
        {
            NMA2GameState.GetInstance().currentEnvMode = NMA2GameState.EnvironmentMode.k_CityDay;
        }
        else if (Theme == 1)
        {
            NMA2GameState.GetInstance().currentEnvMode = NMA2GameState.EnvironmentMode.k_CityNight;
        }
        else
        {
            NMA2GameState.GetInstance().currentEnvMode = NMA2GameState.EnvironmentMode.k_JungleDay;
        }

        if ((int)NMA2GameState.GetInstance().currentEnvMode >= environments.Length)
        {
            Debug.LogError("Invalid Environment Array");
        }
        else
        {
            environments[(int)NMA2GameState.GetInstance().currentEnvMode].SetActive(true);
        }
    }

    /// <summary>
    /// In multiplayer, takes the level name and theme from the caller; in single player it keeps
    /// the current csvName. Reads Levels/&lt;csvName&gt; and splits the rows as GenerateTerain
    /// does, but instantiates only the Terain rows. Each call appends to both lists, so repeated
    /// calls accumulate rows.
    /// </summary>
    public void GenerateTerainMultiPlayer(string CSVName, int Theme)
    {
        if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            csvName = CSVName;
            Debug.Log(CSVName);
            SetUpEnvironment(Theme);
        }

        List<Dictionary<string, object>> data = PRIDERIX_CSVReader.Read("Levels/" + csvName);
        for (int i = 0; i < data.Count; i++)
        {
            TerainData temp;
            temp = new TerainData(data, i);
            // For example, PrefNo 9, 15 or 24 counts as a network row; 14 and 25 do not.
            if (temp.PrefNo == 9 || (temp.PrefNo > 14 && temp.PrefNo < 25))
            {
                TerainNetwork.Add(temp);
            }
            else
            {
                Terain.Add(temp);
            }
        }

        foreach (TerainData a in Terain)
        {
            // PrefNo indexes PathPrefabs directly, and each patch sits at z = 0 at the CSV
            // position.
            GameObject patch = Instantiate(PathPrefabs[a.PrefNo], new Vector3(a.Patchposition.x, a.Patchposition.y, 0), Quaternion.identity);
            if (terrainP != null)
            {
                patch.transform.SetParent(terrainP.transform);
            }
        }
    }


    /// <summary>
    /// Single player only; in multiplayer it returns at once and GenerateTerainMultiPlayer is used
    /// instead. The bot coroutine is started first but waits one second, so the terrain is built
    /// before anyone spawns. SetUpEnvironment must run before ReturnCSVName, because the name is
    /// chosen from the currentEnvMode it sets.
    /// </summary>
    public void GenerateTerain()
    {
        if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_SinglePlayer)
        {
            StartCoroutine(GenerateBots(1));

            SetUpEnvironment(NMA2GameState.GetInstance().ReturnRandomTheme());
            csvName = NMA2GameState.GetInstance().ReturnCSVName(NMA2GameState.GetInstance().currentEnvMode);
        }
        else
        {
            return;
        }

        List<Dictionary<string, object>> data = PRIDERIX_CSVReader.Read("Levels/" + csvName);
        for (int i = 0; i < data.Count; i++)
        {
            TerainData temp;
            temp = new TerainData(data, i);
            if (temp.PrefNo == 9 || (temp.PrefNo > 14 && temp.PrefNo < 25))
            {
                TerainNetwork.Add(temp);
            }
            else
            {
                Terain.Add(temp);
            }
        }

        foreach (TerainData a in Terain)
        {


            GameObject patch = Instantiate(PathPrefabs[a.PrefNo], new Vector3(a.Patchposition.x, a.Patchposition.y, 0), Quaternion.identity);
            if (terrainP != null)
            {
                patch.transform.SetParent(terrainP.transform);
            }
        }
        // In single player the network-class rows are spawned locally as well, so the full track
        // exists.
        foreach (TerainData a in TerainNetwork)
        {
            GameObject patch = Instantiate(PathPrefabs[a.PrefNo], new Vector3(a.Patchposition.x, a.Patchposition.y, 0), Quaternion.identity);
            patch.transform.SetParent(terrainP.transform);
        }


    }

    /// <summary>
    /// Only the master client spawns bots, so each bot exists once across the room.
    /// </summary>
    public void runGenerateMultiplayerBots(float delay)
    {
        if (PhotonNetwork.isMasterClient)
        {
            StartCoroutine(GenerateMultiplayerBots(delay));
        }
    }

    /// <summary>
    /// After the delay, fills the race up to four racers by counting the PlayerControl objects
    /// already present. For example, with one human, 3 bots spawn from AiBots[0] to AiBots[2]; with
    /// four racers present, none spawn.
    /// </summary>
    IEnumerator GenerateMultiplayerBots(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        int botsToGenerate = 4 - FindObjectsOfType<PlayerControl>().Length;
        AiBotsControl = new PlayerControl[botsToGenerate];
        for (int i = 0; i < botsToGenerate; i++)
        {
            // Photon instantiates by prefab name. Bots are placed i + 2 units right of the spawn
            // point, and each takes the next depth value from the shared counter that Awake resets
            // to 1.
            GameObject Ai = PhotonNetwork.Instantiate(AiBots[i].name, new Vector3(spawnPos.position.x + i + 2, spawnPos.position.y, NMA2GameState.GetInstance().playerCounterLayerforMultiplayer++), Quaternion.identity, 0);
            Position myPosition = Ai.GetComponentInChildren<Position>();
            myPosition.SetRaceProgressImage(false);
            AiBotsControl[i] = Ai.GetComponent<PlayerControl>();
            // Random.Range with integers returns 1 to 999. Values 1 to 332 give Easy, 333 to 665
            // Medium and 666 to 999 Hard, roughly a third each.
            int value = Random.Range(1, 1000);
            if (value < 333)
            {
                AiBotsControl[i]._difficulty = PlayerControl.Difficulty.Easy;
            }
            else if (value < 666)
            {
                AiBotsControl[i]._difficulty = PlayerControl.Difficulty.Medium;
            }
            else
            {
                AiBotsControl[i]._difficulty = PlayerControl.Difficulty.Hard;
            }
        }

    }


    /// <summary>
    /// Single-player spawn after the delay: the character saved under CurrentCharacter (default 0)
    /// at depth -1, its progress icon, then one bot per AiBots entry when GenerateBots is enabled.
    /// It ends by starting the countdown.
    /// </summary>
    IEnumerator GenerateBots(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Mine = Instantiate(Player[PlayerPrefs.GetInt("CurrentCharacter", 0)], new Vector3(spawnPos.position.x, spawnPos.position.y, -1), Quaternion.identity);
        Position myPosition = Mine.GetComponentInChildren<Position>();
        GameObject icon = Instantiate(iconPrefab, raceProgressBar.transform);
        RaceProgress raceProgressIcon = icon.GetComponent<RaceProgress>();
        raceProgressIcon.RaceProgParent = raceProgressBar.gameObject;
        myPosition.raceProgress = raceProgressIcon;
        icon.SetActive(true);
        myPosition.SetRaceProgressImage(true);
        // Sized zero when bots are disabled; the loop below then skips every index, leaving the
        // array empty for AiBotStartRace.
        AiBotsControl = new PlayerControl[NMA2GameState.GetInstance().GenerateBots ? AiBots.Length : 0];
        for (int i = 0; i < AiBots.Length; i++)
        {
            if (!NMA2GameState.GetInstance().GenerateBots)
                continue;

            // Bots line up i + 2 units right of the spawn point, with depth i, behind the player's
            // -1.
            GameObject Ai = Instantiate(AiBots[i], new Vector3(spawnPos.position.x + i + 2, spawnPos.position.y, i), Quaternion.identity);
            Position position = Ai.GetComponentInChildren<Position>();
            GameObject icon1 = Instantiate(iconPrefab, raceProgressBar.transform);
            RaceProgress raceProgressIcon1 = icon1.GetComponent<RaceProgress>();
            raceProgressIcon1.RaceProgParent = raceProgressBar.gameObject;
            position.raceProgress = raceProgressIcon1;
            icon1.SetActive(true);
            position.SetRaceProgressImage(false);
            AiBotsControl[i] = Ai.GetComponent<PlayerControl>();
            // Difficulty follows the player's win count: 0 to 5 wins gives Easy, 6 to 10 Medium,
            // and 11 or more Hard.
            if (PlayerData.SharedObject().GetNumberOfWins() <= 5)
            {
                AiBotsControl[i]._difficulty = PlayerControl.Difficulty.Easy;
            }
            else if (PlayerData.SharedObject().GetNumberOfWins() <= 10)
            {
                AiBotsControl[i]._difficulty = PlayerControl.Difficulty.Medium;
            }
            else
            {
                AiBotsControl[i]._difficulty = PlayerControl.Difficulty.Hard;
            }
        }
        // Starts the countdown, slides the signals in and clears the status text; OnEvent code 0
        // does the same in multiplayer.
        Mine.GetComponent<PlayerControl>().IsCountingDown = true;
        showSignal = true;
        UpdateStatus(string.Empty);
    }



    /// <summary>
    /// Resets the multiplayer depth counter to 1 and hides every environment so that
    /// SetUpEnvironment shows exactly one. It then subscribes the web service handlers, claims the
    /// singleton, and in multiplayer listens for Photon events and swaps the pause button for the
    /// home button.
    /// </summary>
    void Awake()
    {
        NMA2GameState.GetInstance().playerCounterLayerforMultiplayer = 1;
        Resources.UnloadUnusedAssets();
        foreach (GameObject a in environments)
        {
            a.SetActive(false);
        }

        NMA2_WebServices.onUpdateRacesComplete += NMA2_WebServices_OnUpdateRacesComplete;
        NMA2_WebServices.onUpdateRacesFailed += NMA2_WebServices_OnUpdateRacesFailed;

        NMA2_WebServices.onPushScoresComplete += NMA2_WebServices_OnPushScoresComplete;
        NMA2_WebServices.onPushScoresFailed += NMA2_WebServices_OnPushScoresFailed;

        if (_instance == null)
        {
            _instance = this;
        }
        if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            PhotonNetwork.OnEventCall += this.OnEvent;
            pauseBtn.SetActive(false);
            homeBtn.SetActive(true);
        }
        else
        {
            pauseBtn.SetActive(true);
            homeBtn.SetActive(false);
        }
    }

    public void StartComputingPosition()
    {
        positionManager.ComputePosition();
    }

    /// <summary>
    /// Single player only: recomputes positions, then releases every bot in AiBotsControl.
    /// </summary>
    public void AiBotStartRace(bool isMultiplayer)
    {
        if (!isMultiplayer)
        {
            positionManager.ComputePosition();
            foreach (PlayerControl a in AiBotsControl)
            {
                a.startRace = true;
                a.BotRaceStart();
            }
        }

    }

    public void UpdateStatus(string status)
    {
        Status.text = status;
    }

    /// <summary>
    /// curPowUp must be a valid index into PowerUpSprites.
    /// </summary>
    public void UpdatePowerupButton(int curPowUp)
    {
        Debug.Log("pino" + curPowUp.ToString());
        CurrentPowerUp = curPowUp;
        CurrentPowerUpSprite.sprite = PowerUpSprites[curPowUp];
    }



    /// <summary>
    /// Restores timeScale because Pause may have set it to 0. In multiplayer the master destroys
    /// all networked objects before disconnecting. DisconnectDueToNetwork calls this by name
    /// through Invoke, so renaming it breaks that call.
    /// </summary>
    public void GotoManu()
    {
        Time.timeScale = 1;
        AudioController.instance.Click();

        if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.DestroyAll();
            }
            PhotonNetwork.networkingPeer.Disconnect();
        }

        SceneManager.LoadScene("MainMenu");
    }
    public void Jump()
    {
        if (Mine != null)
        {
            Mine.GetComponent<PlayerControl>().Jump();
        }
    }

    /// <summary>
    /// With a place, this runs the delayed ad flow; without one, it shows the game-over panel 1.5 s
    /// later through Invoke by method name.
    /// </summary>
    public void showgameover(int position)
    {
        Debug.Log("GAME-OVER-ShowingAds");
        StartCoroutine(AdsDelayed(position));
    }
    public void showgameover()
    {
        Invoke("GameOverDelayed", 1.5f);
    }

    void GameOverDelayed()
    {
        AudioController.instance.PlayGameOver();
        gameover.SetActive(true);
        NMA2GameState.GetInstance().SetRaceEndParameters(true);
        gameHUD.SetActive(false);
    }

    /// <summary>
    /// A win always shows an interstitial. Losses use a counter stored in PlayerPrefs (default 1)
    /// and show an ad only when it is even. For example, the first loss reads 1 and stores 2 with
    /// no ad, and the second reads 2 and shows one; wins never advance the counter.
    /// </summary>
    IEnumerator AdsDelayed(int pos)
    {
        Debug.LogError("AdsDelayed  " + pos);
        yield return new WaitForSeconds(5);
        if (PlayerData.playerData.lastGameWon)
        {
            AdsManager.Instance.ShowInterstital();
        }
        else
        {
            int ad = PlayerPrefs.GetInt("interstitialAdCount", 1);
            if (ad % 2 == 0)
            {
                if (AdsManager.Instance.InterstitialAvailable())
                {
                    AdsManager.Instance.ShowInterstital();
                }
            }
            PlayerPrefs.SetInt("interstitialAdCount", (ad + 1));
        }
    }


    /// <summary>
    /// Photon raise-event callback. Code 0 in multiplayer starts the countdown like the end of
    /// GenerateBots. The master then closes the room to new joiners and network-spawns the
    /// TerainNetwork rows using each prefab name plus Multiplayer, so every client receives them.
    /// Code 1 resets every racer to its default speed, hides the signals and records the race
    /// start.
    /// </summary>
    private void OnEvent(byte eventcode, object content, int senderid)
    {
        if (eventcode == 0 && NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            Mine.GetComponent<PlayerControl>().IsCountingDown = true;
            showSignal = true;
            UpdateStatus(string.Empty);
            Debug.Log(PhotonNetwork.room.Name);
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.room.IsOpen = false;
                if (PhotonNetwork.isMasterClient)
                {
                    foreach (TerainData a in TerainNetwork)
                    {
                        GameObject patch = PhotonNetwork.Instantiate(PathPrefabs[a.PrefNo].name + "Multiplayer", new Vector3(a.Patchposition.x, a.Patchposition.y, 0), Quaternion.identity, 0);

                        patch.transform.SetParent(terrainP.transform);
                    }

                }
            }


        }

        if (eventcode == 1)
        {
            PlayerControl[] Players = FindObjectsOfType<PlayerControl>();
            if (Players != null)
            {
                foreach (PlayerControl b in Players)
                {
                    b.SetSpeed(b.DefaultSpeed);
                }
            }
            HideSignal = true;
            Debug.Log("eventcode = 1 SetStartRaceParameters");
            NMA2GameState.GetInstance().SetStartRaceParameters();
        }
    }

    /// <summary>
    /// Leaves the room like GotoManu, then reloads Gameplay; Start sets timeScale back to 1 there.
    /// </summary>
    public void Restart()
    {
        if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.DestroyAll();
            }
            PhotonNetwork.networkingPeer.Disconnect();
        }
        SceneManager.LoadScene("Gameplay");
        AudioController.instance.Click();
    }

    /// <summary>
    /// In multiplayer this only toggles the pause overlay and the game keeps running. In single
    /// player it flips timeScale between 0 and 1, showing an interstitial when pausing.
    /// </summary>
    public void Pause()
    {
        AudioController.instance.Click();
        if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            MultiGamePause.SetActive(!MultiGamePause.activeInHierarchy);
        }
        else if (Time.timeScale == 0)
        {
            GamePause.SetActive(false);
            Time.timeScale = 1;
        }
        else
        {
            Time.timeScale = 0;
            GamePause.SetActive(true);
            AdsManager.Instance.ShowInterstital();
        }
    }

    public void DisconnectDueToNetwork()
    {
        disconnectPanel.SetActive(true);
        Invoke("GotoManu", 2);
    }

    /// <summary>
    /// Grants only the extra gems beyond the base reward. For example, place 1 with multiplier 3
    /// gives x = 15 and y = 45 - 15 = 30.
    /// </summary>
    public void ShowGemMultiplierAd( int multiplier, int pos  ) 
    {
        int x = positionGems[pos-1];
        int y = x * multiplier - x;
        AdsManager.Instance.ShowIncentiveVideo(AdsManager.AdRewardType.gems, y);
    }
}

/// <summary>
/// One CSV row: xPos and yPos give the patch position, and the name column holds the PathPrefabs
/// index parsed as an integer.
/// </summary>
public class TerainData
{
    public TerainData(List<Dictionary<string, object>> data, int index)
    {
        Patchposition = new Vector2(float.Parse(System.Convert.ToString(data[index]["xPos"])),
            float.Parse(System.Convert.ToString(data[index]["yPos"])));
        PrefNo = int.Parse(System.Convert.ToString(data[index]["name"]));
    }
    public Vector2 Patchposition { get; set; }
    public int PrefNo { get; set; }
}
