// Stand-in for Photon PUN's networked objects (PhotonView, PunRPC, Photon.MonoBehaviour, IPunObservable, PhotonStream): RPCs reach this client's own objects only.
using System;
using System.Reflection;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour { }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public struct PhotonMessageInfo { }

public class PhotonStream
{
    readonly bool write;
    internal PhotonStream(bool write) { this.write = write; }
    public bool isWriting { get { return write; } }
    public bool isReading { get { return !write; } }
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    internal bool instantiatedHere;

    // Objects this client instantiated are its own; scene objects belong to the master client, which is this one while in a room.
    public bool isMine { get { return instantiatedHere || PhotonNetwork.isMasterClient; } }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target != PhotonTargets.All)
            return;   // Others: nobody else is in the room
        if (parameters == null)
            parameters = new object[0];
        foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
            for (Type t = mb.GetType(); t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == methodName && m.IsDefined(typeof(PunRPC), false) && m.GetParameters().Length == parameters.Length)
                        m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, parameters, null);
    }
}
