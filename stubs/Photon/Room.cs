// Stand-in for PUN classic's RoomInfo, Room, RoomOptions, TypedLobby and PhotonPlayer (Photon networking API).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>A room as the lobby lists it: a snapshot holding only the properties listed for the lobby.</summary>
public class RoomInfo
{
    internal RoomInfo(string name, Hashtable properties) { Name = name; CustomProperties = properties; }

    public string Name { get; }
    public Hashtable CustomProperties { get; }
}

/// <summary>A room on the in-process server; PhotonNetwork.room is the one this client is in.</summary>
public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer master;
    internal int lastActor;
    internal readonly int maxPlayers;
    internal readonly bool isOpen, isVisible;
    readonly string[] lobbyKeys;   // null: every property shows in the lobby

    internal Room(string name, Hashtable properties, string[] lobbyKeys, int maxPlayers, bool isOpen, bool isVisible) : base(name, new Hashtable())
    {
        PhotonNetwork.Merge(CustomProperties, properties);
        this.lobbyKeys = lobbyKeys;
        this.maxPlayers = maxPlayers;
        this.isOpen = isOpen;
        this.isVisible = isVisible;
    }

    public string name => Name;

    /// <summary>Merges the properties (a null value removes its key) and tells this client's scripts.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (PhotonNetwork.room != this) { UnityEngine.Debug.LogError("SetCustomProperties: the client is not in room " + Name + "."); return; }
        PhotonNetwork.Merge(CustomProperties, propertiesToSet);
        PhotonNetwork.Notify(this, () => PhotonNetwork.Send("OnPhotonCustomRoomPropertiesChanged", propertiesToSet));
        PhotonNetwork.ListChanged();
    }

    internal bool Full => maxPlayers > 0 && players.Count >= maxPlayers;

    internal RoomInfo Listing()
    {
        var shown = new Hashtable();
        foreach (DictionaryEntry e in CustomProperties)
            if (lobbyKeys == null || lobbyKeys.Contains(e.Key as string)) shown[e.Key] = e.Value;
        return new RoomInfo(Name, shown);
    }
}

public class RoomOptions
{
    public bool IsVisible = true;
    public bool isOpen = true;
    public int maxPlayers;   // 0: no limit
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

/// <summary>There is one lobby; the scripts pass null.</summary>
public class TypedLobby { }

public class PhotonPlayer
{
    internal readonly bool isLocal;

    internal PhotonPlayer(bool isLocal, int id, string nickName) { this.isLocal = isLocal; ID = id; NickName = nickName; }

    /// <summary>The actor number in the current room (-1 outside rooms for this client).</summary>
    public int ID { get; internal set; }
    public string NickName { get; set; }
    public Hashtable CustomProperties { get; } = new Hashtable();
    public bool IsMasterClient => PhotonNetwork.room != null && PhotonNetwork.room.master == this;
}
