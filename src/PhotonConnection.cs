/*
 * The online race's connection to Photon. In the Gameplay scene, when the mode is k_Multiplayer, it
 * connects with the game's version, joins a random room and, when no room is open, creates one for
 * four players. CustomOnJoinedInstantiate takes over on OnJoinedRoom.
 */
using UnityEngine;

public class PhotonConnection : MonoBehaviour
{
    public string gameVersion = "1.0";

    void Start()
    {
        if (NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_Multiplayer)
        {
            PhotonNetwork.ConnectUsingSettings(gameVersion);
        }
    }

    public void OnConnectedToMaster()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    public void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        RoomOptions options = new RoomOptions();
        options.MaxPlayers = 4;
        PhotonNetwork.CreateRoom(null, options, null);
    }
}
