/*
 * Sits on a racer's child tagged RacerPosition and keeps that racer's race figures: coins, gems,
 * place and the distance PositionCalculator ranks by (x still to run plus 1000, so a running racer
 * ranks behind the finished ones). Moves the racer's race-progress icon and, when the racer passes
 * the finish line, finishes it the way PositionCalculator.SkipToEnd does.
 */
using System.Collections;
using UnityEngine;

public class Position : MonoBehaviour
{
    public int coin, gem, position;
    public float distance;
    public Sprite pic, overPic;
    public RaceProgress raceProgress;

    PlayerControl racer;
    Transform finishLine;
    float startX;

    void Start()
    {
        foreach (PlayerControl r in FindObjectsOfType<PlayerControl>())
        {
            if (r.GetComponentInChildren<Position>() == this)
            {
                racer = r;
            }
        }
        foreach (ObjectInfo info in FindObjectsOfType<ObjectInfo>())
        {
            if (info.type == ObjectInfo.ObjectType.FinishLine)
            {
                finishLine = info.transform;
            }
        }
        startX = racer.transform.position.x;

        if (racer._playerType == PlayerControl.PlayerType.Bot || racer._playerType == PlayerControl.PlayerType.NetworkBot)
        {
            ArrayList names = NMA2GameState.GetInstance().allNames;
            do
            {
                name = (string)names[Random.Range(0, names.Count)];
            } while (System.Array.Exists(FindObjectsOfType<Position>(), p => p != this && p.name == name));
        }
        else if (racer._playerType == PlayerControl.PlayerType.Player || racer.m_PhotonView.isMine)
        {
            name = PlayerData.SharedObject().GetUserName();
        }

        // No finish line (the tutorial): nothing to race to.
        if (finishLine == null)
        {
            enabled = false;
        }
    }

    void Update()
    {
        float x = racer.transform.position.x;
        raceProgress.SetPosition(Mathf.Clamp((x - startX) / (finishLine.position.x - startX), 0, 1) * 100);
        distance = finishLine.position.x - x + 1000;

        if (x >= finishLine.position.x)
        {
            if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_SinglePlayer)
            {
                racer.Invoke("EndRace", 0);
            }
            racer.hasFinished = true;
            TarainManager.instance.positionManager.FinalizePositions(racer.gameObject, this, (racer._playerType == PlayerControl.PlayerType.Player) || (racer._playerType == PlayerControl.PlayerType.NetworkPlayer && racer.m_PhotonView.isMine));
            enabled = false;
        }
    }

    public void SetRaceProgressImage(bool isMine)
    {
        raceProgress.SetImage(pic);
        raceProgress.SetIcon(isMine);
    }
}
