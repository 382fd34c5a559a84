// Stand-in for Photon Unity Networking classic (PUN 1.x) PhotonNetwork: a room on this machine. Connecting,
// creating and joining always succeed; as PUN, the state changes and the callbacks (OnConnectedToPhoton,
// OnJoinedLobby/OnConnectedToMaster, OnCreatedRoom, OnJoinedRoom, OnLeftRoom, OnDisconnectedFromPhoton) come on the
// next frame, sent by reflection to the MonoBehaviours of SendMonoMessageTargets, or of every active object while
// that set is empty. This client is alone, so it is the master of any room it is in; RPCs run on this client
// unless aimed only at the others. In a room this client's player is numbered by the user id it signed in with
// (AuthValues), as the game's code takes a player's Photon ID for its profile's player id.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    private static readonly List<Action> pending = new List<Action>();
    private static PhotonHandler handler;
    private static bool online;
    private static bool offline;
    private static Room currentRoom;
    private static int lastSceneViewId;
    private static int lastPlayerViewId;

    /// <summary>The objects whose MonoBehaviours get the callbacks; while empty, every active object gets them.</summary>
    public static HashSet<GameObject> SendMonoMessageTargets = new HashSet<GameObject>();

    public static ServerSettings PhotonServerSettings = new ServerSettings();

    public static bool autoJoinLobby = true;

    public static NetworkingPeer networkingPeer { get; } = new NetworkingPeer();

    public static PhotonPlayer player { get; } = new PhotonPlayer();

    /// <summary>Who this client signs in as; a numeric UserId is the number its player gets in a room (1 without one).</summary>
    public static AuthenticationValues AuthValues { get; set; }

    public static Room room
    {
        get { return currentRoom; }
    }

    public static bool connected
    {
        get { return online || offline; }
    }

    public static bool inRoom
    {
        get { return currentRoom != null; }
    }

    public static bool isMasterClient
    {
        get { return offline || currentRoom != null; }
    }

    public static ConnectionStateValue connectionState
    {
        get { return new ConnectionStateValue(connected ? "Connected" : "Disconnected"); }
    }

    /// <summary>Players online: this client once connected (offline mode has no server to count).</summary>
    public static int countOfPlayers
    {
        get { return connected && !offline ? 1 : 0; }
    }

    public static int countOfPlayersInRooms
    {
        get { return connected && !offline && currentRoom != null ? 1 : 0; }
    }

    /// <summary>Setting it on drops any room and connection and "connects" offline; off leaves offline mode.</summary>
    public static bool offlineMode
    {
        get
        {
            return offline;
        }
        set
        {
            if (value == offline)
            {
                return;
            }
            currentRoom = null;
            online = false;
            player.ID = -1;
            offline = value;
            Later(() => SendMonoMessage(value ? "OnConnectedToMaster" : "OnDisconnectedFromPhoton"));
        }
    }

    /// <summary>Round trip to the server on this machine.</summary>
    public static int GetPing()
    {
        return 0;
    }

    /// <summary>No other client is in a lobby or room, so the lobby lists no rooms.</summary>
    public static RoomInfo[] GetRoomList()
    {
        return new RoomInfo[0];
    }

    public static void SwitchToProtocol(ConnectionProtocol protocol)
    {
        networkingPeer.TransportProtocol = protocol;
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (offline || online)
        {
            Debug.LogWarning("PhotonNetwork.ConnectUsingSettings: already connected" + (offline ? " (offline mode)." : "."));
            return false;
        }
        Later(() =>
        {
            online = true;
            SendMonoMessage("OnConnectedToPhoton");
            SendMonoMessage(autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster");
        });
        return true;
    }

    public static void Disconnect()
    {
        if (!connected)
        {
            return;
        }
        Later(() =>
        {
            bool wasInRoom = currentRoom != null;
            currentRoom = null;
            online = false;
            offline = false;
            player.ID = -1;
            if (wasInRoom)
            {
                SendMonoMessage("OnLeftRoom");
            }
            SendMonoMessage("OnDisconnectedFromPhoton");
        });
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return EnterRoom("CreateRoom", roomName, roomOptions, true);
    }

    /// <summary>No room exists that another client made, so this creates the room.</summary>
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return EnterRoom("JoinOrCreateRoom", roomName, roomOptions, true);
    }

    /// <summary>Joins a room of that name on this machine.</summary>
    public static bool JoinRoom(string roomName)
    {
        return EnterRoom("JoinRoom", roomName, null, false);
    }

    /// <summary>Joins a room on this machine.</summary>
    public static bool JoinRandomRoom()
    {
        return EnterRoom("JoinRandomRoom", null, null, false);
    }

    public static bool LeaveRoom()
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom: not in a room.");
            return false;
        }
        Later(() =>
        {
            currentRoom = null;
            player.ID = -1;
            SendMonoMessage("OnLeftRoom");
            if (!offline)
            {
                SendMonoMessage(autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster");
            }
        });
        return true;
    }

    /// <summary>Creates the prefab from Resources as this client's networked object.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        return InstantiateLocal("Instantiate", prefabName, position, rotation, data, false);
    }

    /// <summary>Creates the prefab from Resources as a room object; only the master may.</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        return InstantiateLocal("InstantiateSceneObject", prefabName, position, rotation, data, true);
    }

    internal static int AllocateSceneViewId()
    {
        return ++lastSceneViewId;
    }

    private static bool EnterRoom(string operation, string roomName, RoomOptions options, bool created)
    {
        if (!connected)
        {
            Debug.LogError("PhotonNetwork." + operation + " failed: not connected.");
            return false;
        }
        if (currentRoom != null)
        {
            Debug.LogError("PhotonNetwork." + operation + " failed: already in a room.");
            return false;
        }
        Room newRoom = new Room(string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName, options ?? new RoomOptions());
        Later(() =>
        {
            if (currentRoom != null || !connected)
            {
                return;
            }
            currentRoom = newRoom;
            player.ID = AuthValues != null && int.TryParse(AuthValues.UserId, out int userId) ? userId : 1;
            if (created)
            {
                SendMonoMessage("OnCreatedRoom");
            }
            SendMonoMessage("OnJoinedRoom");
        });
        return true;
    }

    private static GameObject InstantiateLocal(string operation, string prefabName, Vector3 position, Quaternion rotation, object[] data, bool sceneObject)
    {
        if (currentRoom == null || (sceneObject && !isMasterClient))
        {
            Debug.LogError("PhotonNetwork." + operation + " failed for '" + prefabName + "': the client must be in a room" + (sceneObject ? " as master." : "."));
            return null;
        }
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork." + operation + " failed: no prefab '" + prefabName + "' in Resources.");
            return null;
        }
        GameObject instance = UnityEngine.Object.Instantiate(prefab, position, rotation);
        PhotonView[] views = instance.GetComponentsInChildren<PhotonView>(true);
        if (views.Length == 0)
        {
            views = new[] { instance.AddComponent<PhotonView>() };
        }
        foreach (PhotonView view in views)
        {
            view.ownerId = sceneObject ? 0 : player.ID;
            view.viewID = sceneObject ? AllocateSceneViewId() : player.ID * 1000 + ++lastPlayerViewId;
            view.instantiationData = data;
        }
        SendMessage(instance, "OnPhotonInstantiate", new object[] { new PhotonMessageInfo(player, views[0]) });
        return instance;
    }

    private static void Later(Action action)
    {
        if (handler == null)
        {
            GameObject gameObject = new GameObject("PhotonMono");
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            handler = gameObject.AddComponent<PhotonHandler>();
        }
        pending.Add(action);
    }

    internal static void RunPending()
    {
        Action[] actions = pending.ToArray();
        pending.Clear();
        foreach (Action action in actions)
        {
            action();
        }
    }

    /// <summary>Calls the named callback on the target objects' MonoBehaviours, as PUN's SendMonoMessage.</summary>
    internal static void SendMonoMessage(string methodName, params object[] parameters)
    {
        List<GameObject> targets = new List<GameObject>(SendMonoMessageTargets);
        if (targets.Count == 0)
        {
            HashSet<GameObject> seen = new HashSet<GameObject>();
            foreach (UnityEngine.MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
            {
                if (seen.Add(behaviour.gameObject))
                {
                    targets.Add(behaviour.gameObject);
                }
            }
        }
        foreach (GameObject target in targets)
        {
            if (target != null)
            {
                SendMessage(target, methodName, parameters);
            }
        }
    }

    /// <summary>As Unity's SendMessage: one parameter goes as itself, several as one object[].</summary>
    private static void SendMessage(GameObject target, string methodName, object[] parameters)
    {
        object argument = parameters.Length == 0 ? null : parameters.Length == 1 ? parameters[0] : parameters;
        foreach (UnityEngine.MonoBehaviour behaviour in target.GetComponents<UnityEngine.MonoBehaviour>())
        {
            for (Type type = behaviour.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = FindCallback(type, methodName, argument);
                if (method != null)
                {
                    method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null,
                        method.GetParameters().Length == 0 ? null : new[] { argument }, null);
                    break;
                }
            }
        }
    }

    private static MethodInfo FindCallback(Type type, string methodName, object argument)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (MethodInfo method in type.GetMethods(flags))
        {
            if (method.Name != methodName)
            {
                continue;
            }
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length == 0 || (parameters.Length == 1 && (argument == null || parameters[0].ParameterType.IsInstanceOfType(argument))))
            {
                return method;
            }
        }
        return null;
    }

    /// <summary>PUN's ConnectionState, compared by member name with the game's own ConnectionState enum
    /// (Enums.cs), which the stand-in cannot name from its assembly.</summary>
    public struct ConnectionStateValue
    {
        private readonly string name;

        internal ConnectionStateValue(string name)
        {
            this.name = name;
        }

        public static bool operator ==(ConnectionStateValue state, Enum other)
        {
            return other != null && state.name == other.ToString();
        }

        public static bool operator !=(ConnectionStateValue state, Enum other)
        {
            return !(state == other);
        }

        public override bool Equals(object obj)
        {
            return obj is Enum && this == (Enum)obj;
        }

        public override int GetHashCode()
        {
            return name.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }
    }
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class AuthenticationValues
{
    public AuthenticationValues(string userId)
    {
        UserId = userId;
    }

    public string UserId { get; set; }
}

public class ServerSettings
{
    public int ServerPort;
}

public class NetworkingPeer
{
    public string AppId;

    public ConnectionProtocol TransportProtocol = ConnectionProtocol.Udp;

    /// <summary>Filled by ConnectToNameServer: the one region, on this machine.</summary>
    public List<Region> AvailableRegions;

    public bool ConnectToNameServer()
    {
        AvailableRegions = new List<Region> { new Region { Code = CloudRegionCode.eu } };
        return true;
    }

    /// <summary>Drops an online connection; offline mode stays.</summary>
    public void Disconnect()
    {
        if (!PhotonNetwork.offlineMode)
        {
            PhotonNetwork.Disconnect();
        }
    }
}

/// <summary>The component on the "PhotonMono" object (kept across scene loads) that delivers the next frame's state changes and callbacks.</summary>
internal class PhotonHandler : UnityEngine.MonoBehaviour
{
    private void Update()
    {
        PhotonNetwork.RunPending();
    }
}
