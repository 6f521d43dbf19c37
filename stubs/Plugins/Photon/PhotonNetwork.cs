// Stand-in for Photon PUN: the network client, run against the rooms of this process and their room server
// (MatchServer), or, in a second player's process, those of the first player's process (PhotonRelay). Operations
// answer through the same callbacks PUN sends, on the engine player loop. Other players in a room are RemoteActor
// listeners of this process (a second player's process is one), or, in a second player's process, the mirrored
// players of the first one's room.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Lite;
using UnityEngine;

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    /// <summary>Raised for every event that reaches the local client.</summary>
    public static EventCallback OnEventCall;

    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

    public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;

    /// <summary>When true, connecting and leaving a room end in the default lobby instead of on the master server.</summary>
    public static bool autoJoinLobby = true;

    public static bool automaticallySyncScene;

    /// <summary>Seconds the connection is kept while the app is in the background; kept only.</summary>
    public static float BackgroundTimeout = 60f;

    /// <summary>With offline mode on, the client counts as connected and ready without any connection.</summary>
    public static bool offlineMode;

    private static readonly PhotonPlayer localPlayer = new PhotonPlayer();
    private static ConnectionState state = ConnectionState.Disconnected;
    private static bool onMasterServer;
    private static bool inLobby;
    private static Room currentRoom;
    private static TypedLobby currentLobby = TypedLobby.Default;

    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    public static ConnectionState connectionState
    {
        get { return state; }
    }

    public static bool connected
    {
        get { return offlineMode || state == ConnectionState.Connected; }
    }

    public static bool connecting
    {
        get { return state == ConnectionState.Connecting; }
    }

    /// <summary>Connected and able to call operations: on the master server, in a lobby or in a room.</summary>
    public static bool connectedAndReady
    {
        get { return offlineMode || (state == ConnectionState.Connected && onMasterServer); }
    }

    public static bool insideLobby
    {
        get { return inLobby; }
    }

    public static bool inRoom
    {
        get { return currentRoom != null; }
    }

    public static Room room
    {
        get { return currentRoom; }
    }

    public static TypedLobby lobby
    {
        get { return currentLobby; }
    }

    public static bool isMasterClient
    {
        get { return currentRoom != null && currentRoom.MasterClient == localPlayer; }
    }

    public static PhotonPlayer[] playerList
    {
        get { return currentRoom != null ? currentRoom.Players : new PhotonPlayer[0]; }
    }

    /// <summary>Starts connecting; false if the client is not disconnected.</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != ConnectionState.Disconnected) return false;
        offlineMode = false;
        state = ConnectionState.Connecting;
        PlayerLoopQueue.Enqueue(() =>
        {
            // A Disconnect in between wins.
            if (state != ConnectionState.Connecting) return;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                state = ConnectionState.Disconnected;
                SendMonoMessage(PhotonNetworkingMessage.OnFailedToConnectToPhoton, DisconnectCause.ExceptionOnConnect);
                SendMonoMessage(PhotonNetworkingMessage.OnDisconnectedFromPhoton);
                return;
            }
            state = ConnectionState.Connected;
            SendMonoMessage(PhotonNetworkingMessage.OnConnectedToPhoton);
            ArriveOnMasterServer();
            PlayerLoopQueue.Enqueue(WatchConnection);
        });
        return true;
    }

    /// <summary>
    /// Runs each frame while connected: when the engine reports no internet reachability, the connection
    /// times out as PUN's does (OnConnectionFail, then OnDisconnectedFromPhoton) and the client is out of its room.
    /// </summary>
    private static void WatchConnection()
    {
        if (state != ConnectionState.Connected) return;
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            PlayerLoopQueue.Enqueue(WatchConnection);
            return;
        }
        LeaveCurrentRoom();
        inLobby = false;
        onMasterServer = false;
        state = ConnectionState.Disconnected;
        SendMonoMessage(PhotonNetworkingMessage.OnConnectionFail, DisconnectCause.DisconnectByClientTimeout);
        SendMonoMessage(PhotonNetworkingMessage.OnDisconnectedFromPhoton);
    }

    public static void Disconnect()
    {
        if (state == ConnectionState.Disconnected)
        {
            if (!offlineMode) return;
            offlineMode = false;
            LeaveCurrentRoom();
            PlayerLoopQueue.Enqueue(() => SendMonoMessage(PhotonNetworkingMessage.OnDisconnectedFromPhoton));
            return;
        }
        state = ConnectionState.Disconnecting;
        PlayerLoopQueue.Enqueue(() =>
        {
            LeaveCurrentRoom();
            inLobby = false;
            onMasterServer = false;
            state = ConnectionState.Disconnected;
            SendMonoMessage(PhotonNetworkingMessage.OnDisconnectedFromPhoton);
        });
    }

    /// <summary>False if the client cannot call operations or is in a room; the result comes as OnCreatedRoom and OnJoinedRoom, or OnPhotonCreateRoomFailed.</summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connectedAndReady || inRoom) return false;
        if (PhotonRelay.IsSecond)
        {
            PhotonRelay.CreateRoom(roomName, roomOptions, typedLobby ?? currentLobby, localPlayer);
            return true;
        }
        PlayerLoopQueue.Enqueue(() =>
        {
            Room created = LocalRoomServer.Create(roomName, roomOptions, typedLobby ?? currentLobby);
            if (created == null)
            {
                SendMonoMessage(PhotonNetworkingMessage.OnPhotonCreateRoomFailed, new object[] { LocalRoomServer.GameIdAlreadyExists, "A game with the specified id already exists." });
                return;
            }
            EnterRoom(created, typedLobby);
            SendMonoMessage(PhotonNetworkingMessage.OnCreatedRoom);
            SendMonoMessage(PhotonNetworkingMessage.OnJoinedRoom);
        });
        return true;
    }

    /// <summary>False if the client cannot call operations or is in a room; the result comes as OnJoinedRoom or OnPhotonRandomJoinFailed.</summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
    {
        if (!connectedAndReady || inRoom) return false;
        if (PhotonRelay.IsSecond)
        {
            PhotonRelay.JoinRandomRoom(typedLobby ?? currentLobby, expectedMaxPlayers, expectedCustomRoomProperties, localPlayer);
            return true;
        }
        PlayerLoopQueue.Enqueue(() =>
        {
            Room found = LocalRoomServer.FindRandom(typedLobby ?? currentLobby, expectedMaxPlayers, expectedCustomRoomProperties);
            if (found == null)
            {
                SendMonoMessage(PhotonNetworkingMessage.OnPhotonRandomJoinFailed, new object[] { LocalRoomServer.NoRandomMatchFound, "No match found" });
                return;
            }
            EnterRoom(found, typedLobby);
            SendMonoMessage(PhotonNetworkingMessage.OnJoinedRoom);
        });
        return true;
    }

    /// <summary>False outside a room. The client is out of the room at once; OnLeftRoom follows, then the client is back on the master server.</summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (currentRoom == null) return false;
        LeaveCurrentRoom();
        PlayerLoopQueue.Enqueue(() =>
        {
            SendMonoMessage(PhotonNetworkingMessage.OnLeftRoom);
            if (state == ConnectionState.Connected) ArriveOnMasterServer();
        });
        return true;
    }

    /// <summary>
    /// False outside a room or for the reserved codes from 200. An event the room server handles goes to it alone;
    /// any other reaches the players among the receivers (the local client through OnEventCall).
    /// </summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (currentRoom == null || eventCode >= 200) return false;
        SendEvent(currentRoom, localPlayer, eventCode, eventContent, options);
        return true;
    }

    /// <summary>From a player of the room: to the room server when it handles the code, else to the receivers.</summary>
    internal static void SendEvent(Room target, PhotonPlayer sender, byte eventCode, object eventContent, RaiseEventOptions options)
    {
        if (target.Mirrored)
        {
            PhotonRelay.RaiseEvent(eventCode, eventContent, options);
            return;
        }
        if (MatchServer.Receive(target, sender, eventCode, eventContent)) return;
        options = options ?? RaiseEventOptions.Default;
        foreach (PhotonPlayer receiver in target.Players)
        {
            bool chosen;
            if (options.TargetActors != null)
                chosen = Array.IndexOf(options.TargetActors, receiver.ID) >= 0;
            else if (options.Receivers == ReceiverGroup.MasterClient)
                chosen = receiver == target.MasterClient;
            else
                chosen = options.Receivers == ReceiverGroup.All || receiver != sender;
            if (chosen) Deliver(target, receiver, eventCode, eventContent, sender.ID);
        }
    }

    /// <summary>The event, as the wire gives it back, reaches one player of the room on the player loop (while it is still there).</summary>
    internal static void Deliver(Room target, PhotonPlayer receiver, byte eventCode, object eventContent, int senderId)
    {
        object received = PhotonPeer.OverTheWire(eventContent);
        PlayerLoopQueue.Enqueue(() =>
        {
            if (receiver.Room != target) return;
            if (receiver.Actor != null)
            {
                if (receiver.Actor.OnEvent != null) receiver.Actor.OnEvent(eventCode, received, senderId);
                return;
            }
            EventCallback callback = OnEventCall;
            if (callback != null) callback(eventCode, received, senderId);
        });
    }

    /// <summary>
    /// Runs the RPC on the view's own object at once when the local client is among the targets; the other players
    /// of the room among them get it with its arguments as the wire gives them back. Buffered RPCs also reach
    /// players who join later.
    /// </summary>
    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (currentRoom == null)
        {
            Debug.LogError("PhotonView.RPC(" + methodName + ") needs a room; not sent.");
            return;
        }
        if (currentRoom.Mirrored)
        {
            PhotonRelay.Rpc(view.viewID, methodName, target, parameters);
        }
        else
        {
            if (target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered) currentRoom.BufferRpc(localPlayer, view.viewID, methodName, parameters);
            foreach (PhotonPlayer other in currentRoom.Players)
            {
                if (other != localPlayer && (target != PhotonTargets.MasterClient || other == currentRoom.MasterClient)) SendRpc(other, view.viewID, methodName, parameters);
            }
        }
        bool toLocal = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && isMasterClient);
        if (toLocal) view.ExecuteRpc(methodName, parameters);
    }

    /// <summary>An RPC to one player of the room: another actor's listener, or the local client's view of that id.</summary>
    internal static void SendRpc(PhotonPlayer receiver, int viewId, string methodName, object[] parameters)
    {
        Room target = receiver.Room;
        object[] received = (object[])PhotonPeer.OverTheWire(parameters ?? new object[0]);
        PlayerLoopQueue.Enqueue(() =>
        {
            if (receiver.Room != target) return;
            if (receiver.Actor != null)
            {
                if (receiver.Actor.OnRpc != null) receiver.Actor.OnRpc(viewId, methodName, received);
                return;
            }
            PhotonView view = PhotonView.Find(viewId);
            if (view != null) view.ExecuteRpc(methodName, received);
            else Debug.LogError("Received RPC '" + methodName + "' for PhotonView " + viewId + ", which does not exist.");
        });
    }

    /// <summary>Another actor joined the local client's room.</summary>
    internal static void OnOtherJoined(Room changedRoom, PhotonPlayer newPlayer)
    {
        if (changedRoom != currentRoom) return;
        PlayerLoopQueue.Enqueue(() => SendMonoMessage(PhotonNetworkingMessage.OnPhotonPlayerConnected, newPlayer));
    }

    /// <summary>Another actor left the local client's room; when it was the master client, the next one is.</summary>
    internal static void OnOtherLeft(Room changedRoom, PhotonPlayer otherPlayer, PhotonPlayer oldMaster)
    {
        if (changedRoom != currentRoom) return;
        PhotonPlayer newMaster = changedRoom.MasterClient;
        PlayerLoopQueue.Enqueue(() =>
        {
            if (newMaster != oldMaster) SendMonoMessage(PhotonNetworkingMessage.OnMasterClientSwitched, newMaster);
            SendMonoMessage(PhotonNetworkingMessage.OnPhotonPlayerDisconnected, otherPlayer);
        });
    }

    internal static void OnRoomPropertiesSet(Room changedRoom, Hashtable changes)
    {
        if (changedRoom != currentRoom) return;
        Hashtable copy = Copy(changes);
        PlayerLoopQueue.Enqueue(() => SendMonoMessage(PhotonNetworkingMessage.OnPhotonCustomRoomPropertiesChanged, copy));
    }

    internal static void OnPlayerPropertiesSet(PhotonPlayer changedPlayer, Hashtable changes)
    {
        if (currentRoom == null) return;
        object[] playerAndUpdatedProps = { changedPlayer, Copy(changes) };
        PlayerLoopQueue.Enqueue(() => SendMonoMessage(PhotonNetworkingMessage.OnPhotonPlayerPropertiesChanged, playerAndUpdatedProps));
    }

    private static void ArriveOnMasterServer()
    {
        onMasterServer = true;
        if (autoJoinLobby)
        {
            inLobby = true;
            SendMonoMessage(PhotonNetworkingMessage.OnJoinedLobby);
        }
        else
        {
            SendMonoMessage(PhotonNetworkingMessage.OnConnectedToMaster);
        }
    }

    /// <summary>
    /// A second player's process: the first one's answer to CreateRoom or JoinRandomRoom, the room mirrored with its
    /// other players and the actor number it gave the local client. A client that left or disconnected meanwhile leaves it.
    /// </summary>
    internal static void EnterMirroredRoom(Room mirror, int actorNumber, bool created)
    {
        if (!connectedAndReady || inRoom)
        {
            PhotonRelay.LeaveRoom();
            return;
        }
        EnterRoom(mirror, mirror.Lobby, actorNumber);
        if (created) SendMonoMessage(PhotonNetworkingMessage.OnCreatedRoom);
        SendMonoMessage(PhotonNetworkingMessage.OnJoinedRoom);
    }

    /// <summary>A second player's process: the first one found no room to join, or has one of that name already.</summary>
    internal static void RelayedFailure(PhotonNetworkingMessage message, short code, string text)
    {
        if (!connectedAndReady || inRoom) return;
        SendMonoMessage(message, new object[] { code, text });
    }

    private static void EnterRoom(Room target, TypedLobby typedLobby, int actorNumber = 0)
    {
        inLobby = false;
        if (typedLobby != null) currentLobby = typedLobby;
        target.AddPlayer(localPlayer, actorNumber);
        currentRoom = target;
    }

    private static void LeaveCurrentRoom()
    {
        if (currentRoom == null) return;
        if (currentRoom.Mirrored)
        {
            currentRoom.RemovePlayer(localPlayer);
            PhotonRelay.LeaveRoom();
        }
        else
        {
            LocalRoomServer.Leave(currentRoom, localPlayer);
        }
        currentRoom = null;
    }

    private static Hashtable Copy(Hashtable table)
    {
        Hashtable copy = new Hashtable();
        foreach (KeyValuePair<object, object> entry in table) copy[entry.Key] = entry.Value;
        return copy;
    }

    /// <summary>Calls the named callback on every active MonoBehaviour that has it, as PUN does.</summary>
    private static void SendMonoMessage(PhotonNetworkingMessage message, object parameter = null)
    {
        HashSet<GameObject> receivers = new HashSet<GameObject>();
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            receivers.Add(behaviour.gameObject);
        }
        string methodName = message.ToString();
        foreach (GameObject receiver in receivers)
        {
            receiver.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }
    }
}

/// <summary>The client's connection to the server; here it only keeps its debug level.</summary>
public class NetworkingPeer
{
    public DebugLevel DebugOut { get; set; }
}
