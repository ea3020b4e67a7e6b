/*
 * Sets up a multiplayer race lobby once the room is joined. The master client picks a random theme
 * and level and stores them as room custom properties. It then either invites the selected friends
 * or starts a countdown; other clients read those properties instead. Every client then builds the
 * terrain and spawns its chosen character over the network. Update runs the countdown on the
 * master, and OnPhotonPlayerConnected shortens or ends the wait as players arrive.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using easy;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class CustomOnJoinedInstantiate : MonoBehaviour
{
    // set these in the Inspector
    public GameObject[] PrefabsToInstantiate;
    public Transform SpawnPosition;
    public GameObject mine;
    public bool Starttimer = false;
    public bool generateBots = false;
    public GameObject statusPanel;
    /// <summary>
    /// This is the countdown in seconds. It becomes 90 after invites succeed and is dropped to 1 to
    /// skip most of the wait.
    /// </summary>
    public float timer = 10;

    public void ChallangeSentCallBack(IAppRequestResult result)
    {
        TarainManager.instance.UpdateStatus("Waiting for friend..!!!");
    }

    void MakeWebRequestForPlayingWithFriends()
    {
        // Both handlers are subscribed here and removed in OnDisable.
        NMA2_WebServices.onInviteFailed += OnInviteFailed;
        NMA2_WebServices.onInviteComplete += OnInviteComplete;

        string str = null;
        // With no selected friend list nothing is sent, so neither callback fires and the
        // countdown never starts.
        if (PlayerData.SharedObject().SelectedFriendList != null)
        {
            str = JSON.JsonEncode(PlayerData.SharedObject().SelectedFriendList);
            NMA2_WebServices.Api.InviteUser(str, PhotonNetwork.room.Name);
        }
    }

    public void OnJoinedRoom()
    {
        if (PrefabsToInstantiate != null)
        {
            Vector3 v = Vector3.up;
            // Each client shifts left one unit per player in the room, counting itself. For
            // example, the third player spawns 3 units left of SpawnPosition.
            v = new Vector3(SpawnPosition.position.x - PhotonNetwork.playerList.Length, SpawnPosition.position.y, SpawnPosition.position.z);

            Vector3 spawnPos = Random.insideUnitSphere;
            spawnPos.y = 0; // don't change the height (we want to spawn on the floor)
            spawnPos = spawnPos.normalized; // with a distance to the origin of 1

            Vector3 spawnPosition = v;
            int themeId = 0;
            string levelName = string.Empty;
            statusPanel.SetActive(true);

            // Only the master chooses theme and level, so every client builds the same map from
            // the room properties.
            if (PhotonNetwork.isMasterClient)
            {
                themeId = NMA2GameState.GetInstance().ReturnRandomTheme();
                levelName = NMA2GameState.GetInstance().ReturnCSVName((NMA2GameState.EnvironmentMode)themeId);

                if (PlayerData.SharedObject().IsPlayingwithFriend)
                {
                    TarainManager.instance.UpdateStatus("Connecting with friends...");
                    Debug.Log("sengind challange with room name " + PhotonNetwork.room.Name);
                    MakeWebRequestForPlayingWithFriends();
                }
                else if (!PlayerData.SharedObject().IsPlayingwithFriend)
                {
                    // Without friends the master starts the public countdown straight away.
                    Starttimer = true;
                    TarainManager.instance.UpdateStatus("Waiting for players");
                }
                Hashtable customProp = new Hashtable();

                customProp.Add("levelName", levelName);
                customProp.Add("Theme", themeId);
                customProp.Add("Playingwithfriends", PlayerData.SharedObject().IsPlayingwithFriend);
                PhotonNetwork.room.SetCustomProperties(customProp);
            }
            else
            {
                // Non-master clients depend on the master having already set these keys; the int
                // and bool casts throw if a key is missing.
                levelName = (string)PhotonNetwork.room.CustomProperties["levelName"];
                themeId = (int)PhotonNetwork.room.CustomProperties["Theme"];
                PlayerData.SharedObject().IsPlayingwithFriend = (bool)PhotonNetwork.room.CustomProperties["Playingwithfriends"];
                
                Debug.Log(levelName + "sasta " + themeId);
            }

            TarainManager.instance.GenerateTerainMultiPlayer(levelName, themeId);
            // The character index comes from the saved CurrentCharacter preference, defaulting to
            // 0. PhotonNetwork.Instantiate takes the prefab's name rather than the object.
            TarainManager.instance.Mine = PhotonNetwork.Instantiate(PrefabsToInstantiate[PlayerPrefs.GetInt("CurrentCharacter", 0)].name, v, Quaternion.identity, 0);
        }
    }

    /// <summary>
    /// Hides the status panel on every client that runs it. Only the master raises event 0,
    /// reliably, with all receivers including itself.
    /// </summary>
    void stargameinsingleplayerMode()
    {
        statusPanel.SetActive(false);
        if (PhotonNetwork.isMasterClient)
        {

            byte evCode = 0;
            byte[] content = new byte[] { 1, 2, 5, 10 };
            bool reliable = true;
            RaiseEventOptions options = new RaiseEventOptions();
            options.Receivers = ReceiverGroup.All;
            PhotonNetwork.RaiseEvent(evCode, content, reliable, options);

        }
    }

    void Update()
    {
        if (Starttimer)
        {
            timer -= Time.deltaTime;

            // When time runs out, a lone player is told the game starts in single player and the
            // start runs after 3 s. Otherwise it runs after 2 s. Both paths call the same starter.
            if (timer < 0)
            {
                Starttimer = false;
                if (PhotonNetwork.playerList.Length == 1)
                {
                    TarainManager.instance.UpdateStatus("Player not available, \nstarting game in \nsingle player mode");
                    Invoke("stargameinsingleplayerMode", 3.0f);
                }
                else
                {
                    TarainManager.instance.UpdateStatus("Initiating Game");
                    Invoke("stargameinsingleplayerMode", 2.0f);
                }

            }
            else if (timer < 1.0f)
            {
                TarainManager.instance.UpdateStatus(string.Empty);
                if (generateBots)
                {
                    TarainManager.instance.runGenerateMultiplayerBots(1.0f);
                }
            }
            else if (timer < 5)
            {
                if (PhotonNetwork.room.IsOpen)
                {
                    PhotonNetwork.room.IsOpen = false;
                }
                TarainManager.instance.UpdateStatus("Waiting for players \n" + (int)timer);
            }
            else
            {
                TarainManager.instance.UpdateStatus("Waiting for players \n" + (int)timer);

                // Holding LeftShift and S together jumps the countdown to one second.
                if (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.S))
                {
                    timer = 1.0f;
                }
            }
        }
    }

    public void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PlayerData.SharedObject().IsPlayingwithFriend)
        {
            // The player count includes the host, so 2 selected friends need 3 players in the room
            // before the wait drops to one second.
            if (PhotonNetwork.playerList.Length > PlayerData.SharedObject().SelectedFriendList.Count)
            {
                timer = 1.0f;
                
            }
        }
        else
        {

            // Four players fill the lobby. The master then raises the start event at once and
            // stops the countdown.
            if (PhotonNetwork.playerList.Length == 4)
            {
                if (PhotonNetwork.isMasterClient)
                {
                    byte evCode = 0;
                    byte[] content = new byte[] { 1, 2, 5, 10 };
                    bool reliable = true;
                    RaiseEventOptions options = new RaiseEventOptions();
                    options.Receivers = ReceiverGroup.All;
                    PhotonNetwork.RaiseEvent(evCode, content, reliable, options);

                    Starttimer = false;
                }
            }
        }
    }

    void OnInviteComplete(string _response)
    {
        TarainManager.instance.UpdateStatus("Waiting for your friends to respond");
        // Friends get 90 seconds to join before the countdown expires.
        timer = 90.0f;
        Starttimer = true;
    }

    void OnInviteFailed(string _error)
    {
        TarainManager.instance.UpdateStatus("Failed to connect to your responce");
    }

    void OnDisable()
    {
        // Unsubscribing means the static events hold no reference to this component after it is
        // disabled.
        NMA2_WebServices.onInviteFailed -= OnInviteFailed;
        NMA2_WebServices.onInviteComplete -= OnInviteComplete;
    }
}
