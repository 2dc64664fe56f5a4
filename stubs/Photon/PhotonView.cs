// Stand-in for PUN classic's PhotonView, Photon.MonoBehaviour, PhotonTargets, PunRPC, PhotonStream and PhotonMessageInfo (Photon networking API).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

/// <summary>A networked object's identity: owner, view id, the components whose OnPhotonSerializeView it calls, RPCs.</summary>
public class PhotonView : Photon.MonoBehaviour
{
    /// <summary>Set by the scene (inspector) or the prefab; PhotonNetwork.Instantiate points the clone's list at the clone's components.</summary>
    public List<Component> ObservedComponents = new List<Component>();

    internal int ownerId;   // 0: a scene object, controlled by the master client

    public int viewID { get; internal set; }

    /// <summary>The player who instantiated it, while in this client's room; null for scene objects.</summary>
    public PhotonPlayer owner => ownerId == 0 ? null : PhotonNetwork.room?.players.Find(p => p.ID == ownerId);

    /// <summary>Owned by this client, or a scene object (or one whose owner left) while this client is master.</summary>
    public bool isMine => owner != null ? owner.isLocal : PhotonNetwork.isMasterClient;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (PhotonNetwork.room == null) { Debug.LogError("RPC " + methodName + " was not sent: the client is not in a room."); return; }
        var me = PhotonNetwork.player;
        switch (target)
        {
            case PhotonTargets.All: case PhotonTargets.AllBuffered: Execute(methodName, parameters, me); break;
            case PhotonTargets.MasterClient: if (PhotonNetwork.isMasterClient) Execute(methodName, parameters, me); break;
            case PhotonTargets.AllViaServer: case PhotonTargets.AllBufferedViaServer:
                PhotonNetwork.Enqueue(() => Execute(methodName, parameters, me)); break;
        }
        // Others and OthersBuffered reach only the remote peers.
    }

    /// <summary>Runs the [PunRPC] method on every script of this object that has one fitting the arguments.</summary>
    internal void Execute(string methodName, object[] args, PhotonPlayer sender)
    {
        if (this == null) return;
        args = args ?? new object[0];
        var info = new PhotonMessageInfo(sender, PhotonNetwork.time);
        bool found = false;
        foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
        {
            var m = PhotonNetwork.Methods(mb.GetType(), methodName).FirstOrDefault(x => x.IsDefined(typeof(PunRPC), true) && Fits(x, args));
            if (m == null) continue;
            found = true;
            PhotonNetwork.Invoke(m, mb, m.GetParameters().Length > args.Length ? args.Concat(new object[] { info }).ToArray() : args);
        }
        if (!found) Debug.LogError("PhotonView " + viewID + " on " + name + " has no [PunRPC] method " + methodName + " taking " + args.Length + " argument(s).");
    }

    static bool Fits(MethodInfo m, object[] args)
    {
        var ps = m.GetParameters();
        int n = ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo) ? args.Length : ps.Length;
        if (n != args.Length) return false;
        for (int i = 0; i < n; i++)
            if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
        return true;
    }

    /// <summary>Calls OnPhotonSerializeView on each observed component with the given stream, stamped with its send time.</summary>
    internal void Serialize(PhotonStream stream, PhotonPlayer sender, double sent)
    {
        var info = new PhotonMessageInfo(sender, sent);
        foreach (var c in ObservedComponents)
            if (c != null) PhotonNetwork.Call(c, "OnPhotonSerializeView", stream, info);
    }
}

/// <summary>A writing stream keeps what the owner sends; a reading stream hands back what a remote peer sent, in order.</summary>
public class PhotonStream
{
    readonly List<object> values;
    int next;

    internal PhotonStream(bool write, object[] received) { isWriting = write; values = new List<object>(received ?? new object[0]); }

    public bool isWriting { get; }

    public void SendNext(object obj)
    {
        if (isWriting) values.Add(obj);
        else Debug.LogError("PhotonStream.SendNext called on a reading stream.");
    }

    public object ReceiveNext()
    {
        if (isWriting || next >= values.Count) { Debug.LogError("PhotonStream.ReceiveNext: nothing more was received."); return null; }
        return values[next++];
    }
}

public struct PhotonMessageInfo
{
    internal PhotonMessageInfo(PhotonPlayer sender, double timestamp) { this.sender = sender; this.timestamp = timestamp; }

    public PhotonPlayer sender { get; }
    public double timestamp { get; }
}
