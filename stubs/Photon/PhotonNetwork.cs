// Stand-in for Photon PUN's networking (PhotonNetwork, Room, PhotonPlayer, events, ExitGames Hashtable): one client alone on the server,
// so a random join finds no open room and the client is alone in the room it creates.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : System.Collections.Hashtable { }
}

public enum PhotonTargets { All, Others }

public enum ReceiverGroup { All }

public class RaiseEventOptions
{
    public ReceiverGroup Receivers { get; set; }
}

public class RoomOptions
{
    public byte MaxPlayers { get; set; }
}

public class TypedLobby { }

public class PhotonPlayer
{
    internal readonly int id;
    internal PhotonPlayer(int id) { this.id = id; }
}

public class Room
{
    public string Name { get; private set; }
    public bool IsOpen { get; set; }
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; private set; }

    internal Room(string name)
    {
        Name = name;
        IsOpen = true;
        CustomProperties = new ExitGames.Client.Photon.Hashtable();
    }

    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet, ExitGames.Client.Photon.Hashtable expectedValues = null, bool webForward = false)
    {
        foreach (DictionaryEntry e in propertiesToSet)
        {
            if (e.Value == null) CustomProperties.Remove(e.Key);
            else CustomProperties[e.Key] = e.Value;
        }
    }
}

public class NetworkingPeer
{
    public void Disconnect()
    {
        // Leaving cleans up what this client instantiated in the room.
        PhotonNetwork.DestroyAll();
        PhotonNetwork.room = null;
        PhotonNetwork.connected = false;
    }
}

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    public static EventCallback OnEventCall;
    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
    public static Room room { get; internal set; }
    internal static bool connected;
    static readonly PhotonPlayer player = new PhotonPlayer(1);
    static readonly List<GameObject> instantiated = new List<GameObject>();

    public static bool isMasterClient { get { return room != null; } }
    public static PhotonPlayer[] playerList { get { return room != null ? new PhotonPlayer[] { player } : new PhotonPlayer[0]; } }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected)
            return false;
        connected = true;
        Engine.Broadcast("OnConnectedToMaster");
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (!connected || room != null)
            return false;
        // No other client has opened a room: the random join fails.
        Engine.Broadcast("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" });
        return true;
    }

    // The new room (a generated name where none is given) is joined at once, with this client as its master.
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || room != null)
            return false;
        room = new Room(roomName ?? System.Guid.NewGuid().ToString());
        Engine.Broadcast("OnJoinedRoom");
        return true;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (room == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
            return null;
        }
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
            return null;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        PhotonView view = go.GetComponent<PhotonView>();
        if (view == null)
            view = go.AddComponent<PhotonView>();
        view.instantiatedHere = true;
        instantiated.Add(go);
        return go;
    }

    public static void Destroy(GameObject targetGo)
    {
        instantiated.Remove(targetGo);
        UnityEngine.Object.Destroy(targetGo);
    }

    public static void DestroyAll()
    {
        foreach (GameObject go in instantiated)
            if (go != null)
                UnityEngine.Object.Destroy(go);
        instantiated.Clear();
    }

    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (room == null)
            return false;
        // Nobody else is in the room: only an event for All comes back to this client.
        if (options != null && options.Receivers == ReceiverGroup.All && OnEventCall != null)
            OnEventCall(eventCode, eventContent, player.id);
        return true;
    }
}
