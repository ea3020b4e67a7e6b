// Stand-in for Photon PUN's networking (PhotonNetwork, Room, PhotonPlayer, events, ExitGames Hashtable): one client alone in a room it created.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : System.Collections.Hashtable { }
}

public enum PhotonTargets { All, Others }

public enum ReceiverGroup { Others, All }

public class RaiseEventOptions
{
    public ReceiverGroup Receivers { get; set; }
}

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
    }
}

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    public static EventCallback OnEventCall;
    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
    public static Room room { get; internal set; }
    static readonly PhotonPlayer player = new PhotonPlayer(1);
    static readonly List<GameObject> instantiated = new List<GameObject>();

    public static bool inRoom { get { return room != null; } }   // host: tests see whether the client is in a room
    public static bool isMasterClient { get { return room != null; } }
    public static PhotonPlayer[] playerList { get { return room != null ? new PhotonPlayer[] { player } : new PhotonPlayer[0]; } }

    // host: the example joins a room for the online race: a new room with this client alone, as its master.
    public static void JoinOrCreateRoom(string roomName)
    {
        room = new Room(roomName);
        Engine.Broadcast("OnJoinedRoom");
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
