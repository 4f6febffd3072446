// Stand-in for Photon PUN (in-process server): PhotonView, RPCs and view serialization.
// Not Photon's code; written from the game's callers.
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}

[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute
{
}

/// <summary>A networked object: a scene view has no owner (the local client is the master).</summary>
public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;

    public PhotonPlayer owner { get; internal set; }

    public bool isMine
    {
        get { return owner == null || owner.isLocal; }
    }

    private void Awake()
    {
        PhotonNetwork.Register(this);
    }

    public static PhotonView Find(int viewID)
    {
        return PhotonNetwork.FindView(viewID);
    }

    /// <summary>
    /// All runs the [PunRPC] method here, sent by the local player; Others reaches no real client,
    /// and both are kept in PhotonNetwork.SentToOthers for the stand-in's remote clients.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.SentToOthers.Add((viewID, methodName, parameters));
        if (target == PhotonTargets.Others)
        {
            return;
        }
        PhotonNetwork.Deliver(this, PhotonNetwork.player, methodName, parameters);
    }

    // Stand-in for another client: an RPC arriving from sender (queued while the message queue is paused).
    public void RPCFrom(PhotonPlayer sender, string methodName, params object[] parameters)
    {
        PhotonNetwork.Deliver(this, sender, methodName, parameters);
    }
}

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;
    public readonly double timestamp;

    internal PhotonMessageInfo(PhotonPlayer sender, PhotonView view)
    {
        this.sender = sender;
        photonView = view;
        timestamp = Time.time;
    }
}

public class PhotonStream
{
    private readonly List<object> data;
    private int readIndex;

    internal PhotonStream(bool write, PhotonStream written)
    {
        isWriting = write;
        data = written != null ? written.data : new List<object>();
    }

    public bool isWriting { get; private set; }

    public void SendNext(object obj)
    {
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        return readIndex < data.Count ? data[readIndex++] : null;
    }
}
