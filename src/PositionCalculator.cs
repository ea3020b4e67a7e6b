/*
 * Ranks racers during a race and builds the finish screen. ComputePosition collects every
 * RacerPosition-tagged object, adds one position panel per racer and turns on compute. Update then
 * re-sorts racers by Position distance each frame and writes 1-based ranks into those panels.
 * FinalizePositions runs once per finishing racer, adding a result row and, for the local player,
 * saving rewards and stats and moving the camera to the finish stage. SkipToEnd finalizes every
 * unfinished racer.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PositionCalculator : MonoBehaviour
{
    public List<GameObject> Racers;
    public List<GameObject> racerList = new List<GameObject>();
    public float min;
    public Text[] racerNames;
    public List<GameObject> positionTexts;
    public bool compute;
    public GameObject positionTextPrefab;
    int RacerCount;
    int counter = 0;
    public GameObject gameoverRankParent;
    public GameObject gameoverRankItem;
    public Transform mainCamera;
    Transform finishStage;
    public GameObject skipButton;
    public GameObject[] uiButtons;
    int i = 0;
    public PositionPanel playerPanel;
    private List<float> distances = new List<float>();

    void PopulateRacers()
    {
        Racers = GameObject.FindGameObjectsWithTag("RacerPosition").ToList();

        print(Racers.Count);
    }

    void Start()
    {
        if (mainCamera == null)
        {
            mainCamera = GameObject.FindWithTag("MainCamera").transform;
        }
    }

    /// <summary>
    /// This must run before ranking starts, because Update indexes positionTexts by rank and needs
    /// one panel per racer.
    /// </summary>
    public void ComputePosition()
    {
        PopulateRacers();

        var positionsParent = GameObject.FindWithTag("Positions");

        RacerCount = Racers.Count;
        // Each call appends a new set of panels; positionTexts is never cleared.
        for (int i = 0; i < Racers.Count; i++)
        {
            var positionText = Instantiate(positionTextPrefab);
            positionText.transform.SetParent(positionsParent.transform);
            positionTexts.Add(positionText);
        }

        compute = true;
        // finishStage is stored here and handed to the camera when the local player finishes.
        finishStage = GameObject.FindWithTag("PositionStage").transform;
    }

    private void Update()
    {
        if (compute)
        {
            // Sorting by ascending distance puts the smallest value first, and that racer gets
            // rank 1.
            Racers = GameObject.FindGameObjectsWithTag("RacerPosition").OrderBy(go => go.GetComponent<Position>().distance).ToList(); RacerCount = Racers.Count;
            for (i = 0; i < Racers.Count; i++)
            {
                // The rank is written back to Position so FinalizePositions can read it for
                // rewards and the result row.
                Racers[i].GetComponent<Position>().position = i + 1;
                positionTexts[i].GetComponent<PositionPanel>().SetData(Racers[i].GetComponent<Position>().pic, " " + Racers[i].GetComponent<Position>().position + "   " + Racers[i].GetComponent<Position>().name);
            }
        }
    }

    public void SkipToEnd()
    {
        
        PlayerControl[] racers = FindObjectsOfType<PlayerControl>();

        // Unfinished racers are finalized one by one in ascending distance order.
        foreach (var r in racers.OrderBy(r => r.GetComponentInChildren<Position>().distance))
        {
            if (!r.hasFinished)
            {
                if (NMA2GameState.gameState.currentGameMode == NMA2GameState.GameMode.k_SinglePlayer)
                {
                    // EndRace is invoked on the racer only in single player.
                    r.Invoke("EndRace", 0);

                }
                r.hasFinished = true;
                var p = r.gameObject.GetComponentInChildren<Position>();

                // myPlayer is true for the local human: a single player Player, or a NetworkPlayer
                // whose PhotonView this client owns.
                FinalizePositions(r.gameObject, p, (r._playerType == PlayerControl.PlayerType.Player) || (r._playerType == PlayerControl.PlayerType.NetworkPlayer && r.m_PhotonView.isMine));

                p.enabled = false;
            }
        }
    }

    public void FinalizePositions(GameObject gameobject, Position _pos, bool myPlayer)
    {
        counter++;

        _pos.enabled = false;
        // Finished racers get distances 100, 200, 300 and so on in finishing order, so the
        // per-frame sort keeps them ranked by finish order among themselves.
        _pos.distance = counter * 100;

        i++;

        var rankItem = Instantiate(gameoverRankItem);
        rankItem.transform.SetParent(gameoverRankParent.transform);
        print("Gem Count: " + _pos.gem);
        // positionGems is indexed by rank minus one, so rank 1 reads entry 0 and position must be
        // at least 1.
        rankItem.GetComponent<PositionPanel>().SetData(_pos.overPic, _pos.name, _pos.position, _pos.coin, TarainManager.instance.positionGems[_pos.position - 1], myPlayer);

        gameobject.GetComponent<PlayerControl>().interpolate = false;

        if (myPlayer)
        {
            Debug.LogError(_pos.position + " position");
            AudioController.instance.MuteSFX(true);
            AudioController.instance.MusicLoop(false);
            foreach (var button in uiButtons)
            {
                button.SetActive(false);
            }
            Debug.Log("FINALIZED CALLED");
            NMA2GameState.GetInstance().SetRaceEndParameters(true);

            skipButton.SetActive(true);
            // Only first place counts as a win for lastGameWon.
            if(_pos.position == 1)
            {
                PlayerData.SharedObject().lastGameWon = true;
            }
            else
            {
                PlayerData.SharedObject().lastGameWon = false;
            }
            playerPanel = rankItem.GetComponent<PositionPanel>();
            mainCamera.GetComponent<CustomeSmoothFollow>().finishStage = finishStage;

            mainCamera.GetComponent<CustomeSmoothFollow>().isFinished = true;

            // The gem reward for this rank is added to the stored total and saved.
            PlayerData.SharedObject().SetNumberOfGems(PlayerData.SharedObject().GetNumberOfGems() + TarainManager.instance.positionGems[_pos.position - 1]);

            PlayerPrefs.Save();

            if (_pos.position == 1)
            {
                PlayerData.SharedObject().SetNumberOfWins(PlayerData.SharedObject().GetNumberOfWins() + 1);
            }

            // The count of finishes at this rank goes up by one, and PushScores sends the counts
            // for ranks 1 to 4.
            PlayerData.SharedObject().SetNumberOfPos(_pos.position, PlayerData.SharedObject().GetNumberOfPos(_pos.position) + 1);

            PlayerPrefs.Save();

            // Scores are pushed only when the user name is not Guest.
            if (!PlayerData.SharedObject().GetUserName().Equals("Guest"))
            {
                Debug.Log("PUSHSCORES CALLED from Finalize");
                NMA2_WebServices.Api.PushScores(PlayerData.SharedObject().GetUserId(), PlayerData.SharedObject().GetCurrentGameLevel(), PlayerData.SharedObject().GetNumberOfRaces(), PlayerData.SharedObject().GetNumberOfPos(1), PlayerData.SharedObject().GetNumberOfPos(2), PlayerData.SharedObject().GetNumberOfPos(3), PlayerData.SharedObject().GetNumberOfPos(4));

            }
            PlayerData.SharedObject().FireEvent_RaceBotsstatus(_pos.position);
        }

        // The counter reaches RacerCount once every racer counted in the last ranking has
        // finished; ranking then stops and game over is shown.
        if (counter >= RacerCount)
        {
            skipButton.SetActive(false);
            compute = false;
            TarainManager.instance.showgameover();
            TarainManager.instance.showgameover(_pos.position);
        }
    }
}
