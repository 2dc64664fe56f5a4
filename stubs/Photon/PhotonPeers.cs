// The Photon stand-in's own host-facing API (not PUN's): the remote players of the in-process server. Only the host
// (a test, or the Player's peer commands) drives them; the stand-in never acts for them. What reaches this client's
// scripts arrives on the next frame. Host mistakes (no such room or player) throw InvalidOperationException.
using System;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonPeers
{
    /// <summary>A remote player creates a room (open, visible, no player limit, every property listed in the lobby) and is
    /// its master; any further nicks join it in order.</summary>
    public static Room CreateRoom(string roomName, params string[] nicks)
    {
        if (nicks.Length == 0) throw new InvalidOperationException("A room needs a player.");
        if (PhotonNetwork.Find(roomName) != null) throw new InvalidOperationException("Room " + roomName + " exists.");
        var r = new Room(roomName, null, null, 0, true, true);
        r.players.Add(r.master = new PhotonPlayer(false, ++r.lastActor, nicks[0]));
        PhotonNetwork.rooms.Add(r);
        foreach (var nick in nicks.Skip(1)) Join(nick, roomName);
        PhotonNetwork.ListChanged();
        return r;
    }

    /// <summary>A remote player joins the room (default: this client's); here OnPhotonPlayerConnected.</summary>
    public static PhotonPlayer Join(string nick, string roomName = null)
    {
        var r = RoomOf(roomName);
        if (!r.isOpen || r.Full) throw new InvalidOperationException("Room " + r.Name + " is closed or full.");
        var p = new PhotonPlayer(false, ++r.lastActor, nick);
        r.players.Add(p);
        PhotonNetwork.Notify(r, () => PhotonNetwork.Send("OnPhotonPlayerConnected", p));
        PhotonNetwork.ListChanged();
        return p;
    }

    /// <summary>The first remote player of that nick leaves the room (default: this client's): its network objects go,
    /// OnPhotonPlayerDisconnected, and if it was master the lowest actor number becomes master (OnMasterClientSwitched).</summary>
    public static void Leave(string nick, string roomName = null)
    {
        var r = RoomOf(roomName);
        var p = r.players.FirstOrDefault(x => !x.isLocal && x.NickName == nick) ?? throw new InvalidOperationException("No remote player " + nick + " in room " + r.Name + ".");
        var master = PhotonNetwork.RemovePlayer(r, p);
        PhotonNetwork.Notify(r, () =>
        {
            PhotonNetwork.DestroyOwned(p);
            PhotonNetwork.Send("OnPhotonPlayerDisconnected", p);
            if (master != null) PhotonNetwork.Send("OnMasterClientSwitched", master);
        });
        PhotonNetwork.ListChanged();
    }

    /// <summary>A remote player sets one room property (null removes it); here OnPhotonCustomRoomPropertiesChanged.</summary>
    public static void SetRoomProperty(string key, object value, string roomName = null)
    {
        var r = RoomOf(roomName);
        var changed = new Hashtable { [key] = value };
        PhotonNetwork.Merge(r.CustomProperties, changed);
        PhotonNetwork.Notify(r, () => PhotonNetwork.Send("OnPhotonCustomRoomPropertiesChanged", changed));
        PhotonNetwork.ListChanged();
    }

    /// <summary>Runs the [PunRPC] method on the view's object as sent by a remote player: the view's controller (owner, or
    /// master for scene objects) when remote, else the first remote player of the room.</summary>
    public static void Rpc(PhotonView view, string method, params object[] args)
    {
        var r = RoomOf(null);
        var sender = Controller(view, r);
        if (sender.isLocal) sender = r.players.FirstOrDefault(p => !p.isLocal) ?? throw new InvalidOperationException("No remote player in room " + r.Name + ".");
        PhotonNetwork.Notify(r, () => view.Execute(method, args, sender));
    }

    /// <summary>The view's remote controller sends its state: the observed components' OnPhotonSerializeView reads these values.</summary>
    public static void Serialize(PhotonView view, params object[] values)
    {
        var r = RoomOf(null);
        var sender = Controller(view, r);
        if (sender.isLocal) throw new InvalidOperationException("This client controls view " + view.viewID + ".");
        var sent = PhotonNetwork.time;
        PhotonNetwork.Notify(r, () => { if (view != null) view.Serialize(new PhotonStream(false, values), sender, sent); });
    }

    /// <summary>A remote player in this client's room instantiates a prefab (as PhotonNetwork.Instantiate does on its side).</summary>
    public static GameObject Instantiate(string nick, string prefabName, Vector3 position, Quaternion rotation)
    {
        var r = RoomOf(null);
        var p = r.players.FirstOrDefault(x => !x.isLocal && x.NickName == nick) ?? throw new InvalidOperationException("No remote player " + nick + " in room " + r.Name + ".");
        return PhotonNetwork.Spawn(prefabName, position, rotation, p);
    }

    static PhotonPlayer Controller(PhotonView view, Room r) => view.owner ?? r.master;

    static Room RoomOf(string roomName) =>
        (roomName == null ? PhotonNetwork.room : PhotonNetwork.Find(roomName))
        ?? throw new InvalidOperationException(roomName == null ? "This client is not in a room." : "No room " + roomName + ".");
}
