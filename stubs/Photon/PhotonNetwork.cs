// Stand-in for Photon PUN (in-process server): PhotonNetwork, the client's handle on a game server
// that lives in this process. Not Photon's code; written from the game's callers.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected
}

public enum PhotonTargets
{
    All,
    Others
}

public static class PhotonNetwork
{
    private const BindingFlags AnyMethod = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    private static ConnectionState state = ConnectionState.Disconnected;
    private static int connectFrame;
    private static string localName;
    private static PhotonPlayer localPlayer;
    private static Room currentRoom;
    private static readonly List<Room> rooms = new List<Room>();
    private static readonly List<PhotonView> views = new List<PhotonView>();
    private static readonly Queue<System.Action> messages = new Queue<System.Action>();
    private static bool queueRunning = true;
    private static int nextPlayerId = 2;
    private static int lastViewNumber;
    private static PhotonHandler handler;

    // Stand-in for the other clients: the RPCs that this client sent them, as view id, method and arguments.
    public static readonly List<(int viewID, string method, object[] args)> SentToOthers = new List<(int, string, object[])>();

    public static ConnectionState connectionState
    {
        get
        {
            // The server answers in the frame after the connect call.
            if (state == ConnectionState.Connecting && Time.frameCount != connectFrame)
            {
                state = ConnectionState.Connected;
            }
            return state;
        }
    }

    public static bool connected
    {
        get { return connectionState == ConnectionState.Connected; }
    }

    /// <summary>The local player (ID 1); it exists before connecting too, as in PUN.</summary>
    public static PhotonPlayer player
    {
        get
        {
            if (localPlayer == null)
            {
                localPlayer = new PhotonPlayer(true, 1, playerName);
            }
            return localPlayer;
        }
    }

    public static string playerName
    {
        get
        {
            if (localName == null)
            {
                localName = "Player" + new System.Random().Next(1000, 10000);
            }
            return localName;
        }
    }

    public static Room room
    {
        get { return currentRoom; }
    }

    public static PhotonPlayer[] playerList
    {
        get { return currentRoom != null ? currentRoom.players.ToArray() : new[] { player }; }
    }

    /// <summary>While false, RPCs wait in a queue (and views are not serialized); true runs them.</summary>
    public static bool isMessageQueueRunning
    {
        get { return queueRunning; }
        set
        {
            queueRunning = value;
            while (queueRunning && messages.Count > 0)
            {
                messages.Dequeue()();
            }
        }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != ConnectionState.Disconnected)
        {
            Debug.LogError("ConnectUsingSettings: already " + state);
            return false;
        }
        state = ConnectionState.Connecting;
        connectFrame = Time.frameCount;
        return true;
    }

    /// <summary>
    /// Leaves the room and forgets rooms, remote players, views, sent and queued RPCs (tests call it
    /// between tests). The next local player starts with no custom properties.
    /// </summary>
    public static void Disconnect()
    {
        currentRoom = null;
        rooms.Clear();
        views.Clear();
        messages.Clear();
        SentToOthers.Clear();
        queueRunning = true;
        localPlayer = null;
        nextPlayerId = 2;
        lastViewNumber = 0;
        state = ConnectionState.Disconnected;
    }

    public static RoomInfo[] GetRoomList()
    {
        return new List<RoomInfo>(rooms).ToArray();
    }

    /// <summary>Joins an open, visible, not full room of this process, else OnPhotonRandomJoinFailed.</summary>
    public static bool JoinRandomRoom()
    {
        if (!IsReady("JoinRandomRoom"))
        {
            return false;
        }
        LeaveRoom();
        foreach (Room r in rooms)
        {
            if (r.isOpen && r.isVisible && (r.maxPlayers <= 0 || r.playerCount < r.maxPlayers))
            {
                Enter(r);
                SendCallback("OnJoinedRoom");
                return true;
            }
        }
        SendCallback("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!IsReady("CreateRoom"))
        {
            return false;
        }
        LeaveRoom();
        if (roomName == null)
        {
            roomName = System.Guid.NewGuid().ToString();
        }
        if (rooms.Exists(r => r.name == roomName))
        {
            SendCallback("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with that name exists" });
            return true;
        }
        Room created = new Room(roomName, roomOptions ?? new RoomOptions());
        rooms.Add(created);
        Enter(created);
        SendCallback("OnCreatedRoom");
        SendCallback("OnJoinedRoom");
        return true;
    }

    /// <summary>Copies Resources prefab prefabName into the scene; its PhotonViews get new ids owned by the local player.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        return Spawn(player, prefabName, position, rotation);
    }

    // Stand-in for another client: a remote player joins the current room (next ID) and
    // OnPhotonPlayerConnected(player) is sent. Null (with an error) when not in a room or full.
    public static PhotonPlayer AddRemotePlayer(string name)
    {
        if (currentRoom == null || (currentRoom.maxPlayers > 0 && currentRoom.playerCount >= currentRoom.maxPlayers))
        {
            Debug.LogError("AddRemotePlayer: not in a room, or the room is full");
            return null;
        }
        PhotonPlayer remote = new PhotonPlayer(false, nextPlayerId++, name);
        currentRoom.players.Add(remote);
        SendCallback("OnPhotonPlayerConnected", remote);
        return remote;
    }

    // Stand-in for another client: it network-instantiates a prefab that it owns.
    public static GameObject InstantiateFor(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        return Spawn(owner, prefabName, position, rotation);
    }

    private static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: no prefab in Resources named " + prefabName);
            return null;
        }
        GameObject go = Object.Instantiate(prefab, position, rotation) as GameObject;
        foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
        {
            view.viewID = owner.ID * 1000 + ++lastViewNumber;
            view.owner = owner;
            Register(view);
        }
        EnsureHandler();
        return go;
    }

    private static bool IsReady(string operation)
    {
        if (!connected)
        {
            Debug.LogError(operation + ": not connected");
        }
        return connected;
    }

    private static void Enter(Room r)
    {
        r.players.Add(player);
        currentRoom = r;
        EnsureHandler();
    }

    private static void LeaveRoom()
    {
        if (currentRoom != null)
        {
            currentRoom.players.Remove(localPlayer);
            if (currentRoom.playerCount == 0)
            {
                rooms.Remove(currentRoom);
            }
            currentRoom = null;
        }
    }

    // A hidden object kept through loads that serializes the views each frame; made again when a
    // test's engine reset destroyed it.
    private static void EnsureHandler()
    {
        if (handler == null)
        {
            GameObject go = new GameObject("PhotonMono");
            Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
    }

    internal static void Register(PhotonView view)
    {
        if (!views.Contains(view))
        {
            views.Add(view);
        }
    }

    internal static PhotonView FindView(int viewID)
    {
        views.RemoveAll(v => v == null);
        return views.Find(v => v.viewID == viewID);
    }

    internal static PhotonPlayer FindPlayer(int id)
    {
        if (currentRoom == null)
        {
            return id == player.ID ? player : null;
        }
        return currentRoom.players.Find(p => p.ID == id);
    }

    /// <summary>
    /// Once a frame while in a room: the local player's views get a writing stream. A remote
    /// player's view also gets a reading stream with what it wrote, standing in for its owner's
    /// client that sends the view's state as it is.
    /// </summary>
    internal static void SerializeViews()
    {
        if (currentRoom == null || !queueRunning)
        {
            return;
        }
        views.RemoveAll(v => v == null);
        foreach (PhotonView view in views.ToArray())
        {
            PhotonStream stream = new PhotonStream(true, null);
            PhotonMessageInfo info = new PhotonMessageInfo(view.owner ?? player, view);
            CallOnObject(view, "OnPhotonSerializeView", new object[] { stream, info }, null, false);
            if (!view.isMine)
            {
                CallOnObject(view, "OnPhotonSerializeView", new object[] { new PhotonStream(false, stream), info }, null, false);
            }
        }
    }

    internal static void Deliver(PhotonView view, PhotonPlayer sender, string method, object[] args)
    {
        if (!queueRunning)
        {
            messages.Enqueue(() => Execute(view, sender, method, args));
            return;
        }
        Execute(view, sender, method, args);
    }

    private static void Execute(PhotonView view, PhotonPlayer sender, string method, object[] args)
    {
        if (view == null)
        {
            return;
        }
        PhotonMessageInfo info = new PhotonMessageInfo(sender, view);
        if (!CallOnObject(view, method, args ?? new object[0], info, true))
        {
            Debug.LogError("PhotonView " + view.viewID + " has no method \"" + method + "\" marked with [PunRPC] for these arguments");
        }
    }

    /// <summary>Runs the method on every MonoBehaviour of the view's own GameObject having it.</summary>
    private static bool CallOnObject(PhotonView view, string method, object[] args, PhotonMessageInfo info, bool rpc)
    {
        bool found = false;
        foreach (MonoBehaviour behaviour in view.GetComponents<MonoBehaviour>())
        {
            if (Call(behaviour, method, args, info, rpc))
            {
                found = true;
            }
        }
        return found;
    }

    /// <summary>PUN callbacks go to every MonoBehaviour, with or without their argument.</summary>
    internal static void SendCallback(string method, params object[] args)
    {
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour != null)
            {
                Call(behaviour, method, args, null, false);
            }
        }
    }

    // Finds the method by name at any visibility up the class chain (RPCs: only [PunRPC] ones);
    // a trailing PhotonMessageInfo parameter gets info, a parameterless method gets nothing.
    private static bool Call(object target, string method, object[] args, PhotonMessageInfo info, bool rpc)
    {
        for (System.Type type = target.GetType(); type != null; type = type.BaseType)
        {
            foreach (MethodInfo m in type.GetMethods(AnyMethod))
            {
                if (m.Name != method || (rpc && !m.IsDefined(typeof(PunRPC), true)))
                {
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                object[] callArgs = args;
                if (ps.Length == args.Length + 1 && info != null && ps[args.Length].ParameterType == typeof(PhotonMessageInfo))
                {
                    callArgs = new object[ps.Length];
                    args.CopyTo(callArgs, 0);
                    callArgs[args.Length] = info;
                }
                else if (ps.Length == 0 && !rpc)
                {
                    callArgs = null;
                }
                else if (ps.Length != args.Length)
                {
                    continue;
                }
                try
                {
                    m.Invoke(target, callArgs);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                return true;
            }
        }
        return false;
    }
}

internal sealed class PhotonHandler : MonoBehaviour
{
    private void Update()
    {
        PhotonNetwork.SerializeViews();
    }
}
