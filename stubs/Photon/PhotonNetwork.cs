// Stand-in for PUN classic's PhotonNetwork (Photon networking API): a plain in-process server; this client is one player,
// other players are remote peers driven by the host (PhotonPeers). Server answers reach the scripts on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Holds rooms and spawned objects in static lists and queues each server answer as an action that
/// a hidden handler's Update runs once per frame, so callbacks reach the scripts when the queue
/// next runs, not during the call; callbacks are found by name, through reflection, on active
/// enabled scripts.
/// </summary>
public static class PhotonNetwork
{
    internal static readonly List<Room> rooms = new List<Room>();
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static readonly List<Action> pending = new List<Action>();
    static PhotonHandler handler;
    static bool connecting, insideLobby, listPending;
    static int lastViewNumber;

    public static PhotonPlayer player { get; } = new PhotonPlayer(true, -1, "");
    public static Room room { get; private set; }
    public static bool connected { get; private set; }
    public static bool isMessageQueueRunning { get; set; } = true;
    public static string playerName { get => player.NickName; set => player.NickName = value; }
    public static bool isMasterClient => player.IsMasterClient;
    public static PhotonPlayer[] playerList => room == null ? new PhotonPlayer[0] : room.players.ToArray();
    public static int countOfPlayersOnMaster => connected && room == null ? 1 : 0;
    public static int countOfPlayers => countOfPlayersOnMaster + rooms.Sum(r => r.players.Count);
    /// <summary>
    /// Local Time.time here; PUN's time is the server's synchronized clock, shared by all players
    /// in the room.
    /// </summary>
    public static double time => Time.time;

    /// <summary>Connects and, as autoJoinLobby does, joins the lobby (OnJoinedLobby, OnReceivedRoomListUpdate).</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected || connecting) { Debug.LogWarning("ConnectUsingSettings: already connected or connecting."); return false; }
        connecting = true;
        Enqueue(() => { if (!connecting) return; connecting = false; connected = true; JoinLobby(); });
        return true;
    }

    /// <summary>
    /// Sends no callback here, while PUN calls OnDisconnectedFromPhoton after disconnecting.
    /// </summary>
    public static void Disconnect()
    {
        if (room != null) Exit(room);
        connecting = insideLobby = connected = false;
    }

    /// <summary>
    /// Returns at once with no callback, while PUN asks the server and then calls OnLeftLobby.
    /// </summary>
    public static bool LeaveLobby()
    {
        if (!insideLobby) return false;
        insideLobby = false;
        return true;
    }

    public static RoomInfo[] GetRoomList() =>
        insideLobby ? rooms.Where(r => r.isVisible).Select(r => r.Listing()).ToArray() : new RoomInfo[0];

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!Ready("CreateRoom")) return false;
        var o = roomOptions ?? new RoomOptions();
        Enqueue(() =>
        {
            if (!connected || room != null) return;
            // A name clash only logs a warning here; PUN reports a failed creation through
            // OnPhotonCreateRoomFailed.
            if (Find(roomName) != null) { Debug.LogWarning("CreateRoom failed: a room named " + roomName + " exists."); return; }
            var r = new Room(roomName, o.CustomRoomProperties, o.CustomRoomPropertiesForLobby ?? new string[0], o.maxPlayers, o.isOpen, o.IsVisible);
            rooms.Add(r);
            Enter(r);
            Send("OnCreatedRoom");
            Send("OnJoinedRoom");
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!Ready("JoinRoom")) return false;
        Enqueue(() =>
        {
            if (!connected || room != null) return;
            var r = Find(roomName);
            // A missing, closed or full room only logs a warning here; PUN reports a failed join
            // through OnPhotonJoinRoomFailed.
            if (r == null || !r.isOpen || r.Full) { Debug.LogWarning("JoinRoom failed: room " + roomName + (r == null ? " does not exist." : " is closed or full.")); return; }
            Enter(r);
            Send("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>Leaves the room (OnLeftRoom), then joins the lobby again. This client's network objects are removed.</summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        var r = room;
        if (r == null) { Debug.LogWarning("LeaveRoom: the client is not in a room."); return false; }
        Enqueue(() =>
        {
            if (room != r) return;
            Exit(r);
            Send("OnLeftRoom");
            Enqueue(JoinLobby);
        });
        return true;
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        var r = room;
        if (r == null || !r.players.Contains(masterClientPlayer)) return false;
        Enqueue(() =>
        {
            if (room != r || r.master == masterClientPlayer || !r.players.Contains(masterClientPlayer)) return;
            r.master = masterClientPlayer;
            Send("OnMasterClientSwitched", masterClientPlayer);
        });
        return true;
    }

    public static void SetPlayerCustomProperties(Hashtable customProperties) => Merge(player.CustomProperties, customProperties);

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (room == null) { Debug.LogError("Failed to Instantiate prefab " + prefabName + ": the client is not in a room."); return null; }
        return Spawn(prefabName, position, rotation, player);
    }

    /// <summary>
    /// data is dropped here, while PUN hands it to the clone's PhotonView as its instantiation
    /// data; group sets no interest group in either Instantiate method.
    /// </summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!isMasterClient) { Debug.LogError("Failed to InstantiateSceneObject " + prefabName + ": the client is not the master client of a room."); return null; }
        return Spawn(prefabName, position, rotation, null);
    }

    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null) { Debug.LogError("PhotonNetwork.Destroy: the object is null."); return; }
        if (!instantiated.Contains(targetGo)) { Debug.LogError("Failed to network-remove " + targetGo.name + ": it was not instantiated over the network."); return; }
        if (!targetGo.GetComponent<PhotonView>().isMine && !isMasterClient) { Debug.LogError("Failed to network-remove " + targetGo.name + ": the client is neither its owner nor the master client."); return; }
        instantiated.Remove(targetGo);
        UnityEngine.Object.Destroy(targetGo);
    }

    // ---- the in-process server ----

    static bool Ready(string op)
    {
        if (connected && room == null) return true;
        Debug.LogError(op + " failed: the client is not connected to the master server (or is in a room).");
        return false;
    }

    internal static Room Find(string roomName) => rooms.FirstOrDefault(r => r.Name == roomName);

    static void JoinLobby()
    {
        if (!connected || room != null) return;
        insideLobby = true;
        Send("OnJoinedLobby");
        Send("OnReceivedRoomListUpdate");
    }

    static void Enter(Room r)
    {
        insideLobby = false;
        player.ID = ++r.lastActor;
        r.players.Add(player);
        if (r.master == null) r.master = player;
        room = r;
    }

    /// <summary>Takes this client out of the room; its remaining players keep it, with a new master if needed.</summary>
    static void Exit(Room r)
    {
        RemovePlayer(r, player);
        room = null;
        player.ID = -1;
        foreach (var go in instantiated) if (go != null) UnityEngine.Object.Destroy(go);
        instantiated.Clear();
    }

    /// <summary>Removes a player; returns the new master when the master left and others remain, else null.</summary>
    internal static PhotonPlayer RemovePlayer(Room r, PhotonPlayer p)
    {
        r.players.Remove(p);
        if (r.players.Count == 0) { rooms.Remove(r); return null; }
        if (r.master != p) return null;
        return r.master = r.players.OrderBy(x => x.ID).First();
    }

    /// <summary>Removes the network objects a remote player owned, as the server's clean-up does when it leaves.</summary>
    internal static void DestroyOwned(PhotonPlayer p)
    {
        foreach (var go in instantiated.Where(g => g != null && g.GetComponent<PhotonView>().ownerId == p.ID).ToList())
        {
            instantiated.Remove(go);
            UnityEngine.Object.Destroy(go);
        }
    }

    internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner)
    {
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null) { Debug.LogError("Failed to Instantiate prefab " + prefabName + ": Resources.Load finds no such prefab."); return null; }
        bool active = prefab.activeSelf;
        prefab.SetActive(false);   // the views get their id and owner before the clone's Awake
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        prefab.SetActive(active);
        var views = go.GetComponentsInChildren<PhotonView>(true);
        if (views.Length == 0) views = new[] { go.AddComponent<PhotonView>() };
        foreach (var v in views)
        {
            v.ownerId = owner?.ID ?? 0;
            v.viewID = v.ownerId * 1000 + ++lastViewNumber;
            v.ObservedComponents = (v.ObservedComponents ?? new List<Component>()).Select(c => Map(c, prefab.transform, go.transform)).ToList();
        }
        instantiated.Add(go);
        go.SetActive(active);
        return go;
    }

    /// <summary>The clone's counterpart of a component of the prefab (same child path and component index); others unchanged.</summary>
    static Component Map(Component c, Transform from, Transform to)
    {
        if (c == null) return null;
        var path = new List<int>();
        for (var t = c.transform; t != from; t = t.parent)
        {
            if (t == null) return c;
            path.Insert(0, t.GetSiblingIndex());
        }
        foreach (int i in path) to = to.GetChild(i);
        return to.GetComponents<Component>()[Array.IndexOf(c.GetComponents<Component>(), c)];
    }

    /// <summary>Merges string keys; a null value removes the key.</summary>
    internal static void Merge(Hashtable target, Hashtable changes)
    {
        if (changes == null) return;
        foreach (var e in changes.ToList())
            if (e.Key is string k) { if (e.Value == null) target.Remove(k); else target[k] = e.Value; }
    }

    /// <summary>The lobby hears of room changes once per frame.</summary>
    internal static void ListChanged()
    {
        if (!insideLobby || listPending) return;
        listPending = true;
        Enqueue(() => { listPending = false; if (insideLobby) Send("OnReceivedRoomListUpdate"); });
    }

    /// <summary>An event of room r reaches this client on the next frame, if it is still in that room.</summary>
    internal static void Notify(Room r, Action a)
    {
        if (r == room) Enqueue(() => { if (room == r) a(); });
    }

    internal static void Enqueue(Action a)
    {
        if (handler == null)
        {
            var go = new GameObject("PhotonMono");
            UnityEngine.Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
        pending.Add(a);
    }

    /// <summary>Each frame: delivers what the server sent, then owned views write their OnPhotonSerializeView.</summary>
    internal static void Pump()
    {
        if (!isMessageQueueRunning) return;
        var now = pending.ToList();
        pending.Clear();
        foreach (var a in now)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }
        if (room == null) return;
        // Owned views write every frame here, while PUN calls OnPhotonSerializeView at its
        // serialization send rate, by default ten times per second.
        foreach (var v in UnityEngine.Object.FindObjectsOfType<PhotonView>())
            if (v.isMine) v.Serialize(new PhotonStream(true, null), player, time);
    }

    // ---- calling the scripts ----

    /// <summary>Calls the callback on every active, enabled script that declares it (any visibility).</summary>
    internal static void Send(string method, params object[] args)
    {
        foreach (var mb in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
            if (mb != null && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, method, args);
    }

    internal static void Call(object target, string method, params object[] args)
    {
        var m = Methods(target.GetType(), method).FirstOrDefault(x => x.GetParameters().Length == args.Length || x.GetParameters().Length == 0);
        if (m != null) Invoke(m, target, m.GetParameters().Length == 0 ? null : args);
    }

    /// <summary>Methods of that name, most-derived declarations first.</summary>
    internal static IEnumerable<MethodInfo> Methods(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
            foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name) yield return m;
    }

    /// <summary>A script exception is logged and ends only that call.</summary>
    internal static void Invoke(MethodInfo m, object target, object[] args)
    {
        try { m.Invoke(target, args); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }
}

/// <summary>The hidden object whose Update pumps the in-process server.</summary>
class PhotonHandler : MonoBehaviour
{
    void Update() => PhotonNetwork.Pump();
}
