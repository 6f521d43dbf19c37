// Stand-in for Photon's servers shared by two players' processes on this machine: the first player's process holds
// the rooms (LocalRoomServer), the room server's part (MatchServer) and the chat (LocalChatServer), and listens on
// 127.0.0.1 at a free port; a second player's process, started with the setting (SSS_PHOTON=127.0.0.1:<port>, from
// the first one's export line), connects and sends its room and chat operations there; what reaches its client comes
// back. One JSON object a line; event contents, RPC arguments and chat messages keep their types, those the game
// registers with PhotonPeer as their code and bytes. In the first process a second player is a RemoteActor (and a
// chat client) whose callbacks go over the line; in the second, its room is a mirror of the first process's room.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using ExitGames.Client.Photon.Lite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class PhotonRelay
{
    /// <summary>Lines that arrived, handled on the player loop in order.</summary>
    private static readonly ConcurrentQueue<Action> arrived = new ConcurrentQueue<Action>();
    private static readonly List<Link> links = new List<Link>();
    private static TcpListener listener;
    private static Link firstProcess;
    private static RelayLoop loop;
    private static ChatClient localChat;

    /// <summary>True in a second player's process: rooms and chat are the first one's.</summary>
    public static bool IsSecond
    {
        get { return firstProcess != null; }
    }

    /// <summary>The first player's process: listens for second players; the address to give them ("127.0.0.1:port").</summary>
    public static string Listen()
    {
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        TcpListener listening = listener;
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    TcpClient accepted = listening.AcceptTcpClient();
                    arrived.Enqueue(() => Accept(accepted));
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }) { IsBackground = true }.Start();
        StartLoop();
        return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    /// <summary>A second player's process: its rooms and chat are those of the first player's process at the address.</summary>
    public static void Connect(string address)
    {
        int colon = address.LastIndexOf(':');
        TcpClient tcp = new TcpClient();
        tcp.Connect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
        firstProcess = new Link(tcp);
        // When the line to the first process ends, nothing is done for it here, so the mirrored
        // room is left as it was; a PUN client that loses its server instead gets OnConnectionFail
        // and OnDisconnectedFromPhoton and drops out of its room.
        firstProcess.Start(SecondReceive, () => { });
        StartLoop();
    }

    /// <summary>Closes the listener and every link.</summary>
    public static void Stop()
    {
        if (listener != null) listener.Stop();
        listener = null;
        foreach (Link link in links.ToArray()) link.Close();
        links.Clear();
        if (firstProcess != null) firstProcess.Close();
        firstProcess = null;
        localChat = null;
    }

    private static void StartLoop()
    {
        if (loop != null) return;
        GameObject host = new GameObject("PhotonRelayLoop");
        host.hideFlags = HideFlags.HideInHierarchy;
        UnityEngine.Object.DontDestroyOnLoad(host);
        loop = host.AddComponent<RelayLoop>();
    }

    private class RelayLoop : MonoBehaviour
    {
        private void Update()
        {
            Action action;
            while (arrived.TryDequeue(out action)) action();
        }

        private void OnDestroy()
        {
            loop = null;
        }
    }

    // ---- The second player's process: operations sent to the first one, and what comes back.

    internal static void CreateRoom(string roomName, RoomOptions options, TypedLobby lobby, PhotonPlayer local)
    {
        options = options ?? new RoomOptions();
        // Only the player limit, the open and visible flags and the custom properties of the
        // RoomOptions cross the line, so options such as CustomRoomPropertiesForLobby, PlayerTtl,
        // EmptyRoomTtl and CleanupCacheOnLeave are dropped, though Photon's server acts on them.
        Send(firstProcess, new JObject
        {
            ["op"] = "create", ["room"] = roomName, ["max"] = options.MaxPlayers, ["open"] = options.IsOpen, ["visible"] = options.IsVisible,
            ["props"] = Write(options.CustomRoomProperties), ["lobby"] = lobby.Name, ["lobbyType"] = (int)lobby.Type,
            ["nick"] = local.NickName, ["playerProps"] = Write(local.CustomProperties)
        });
    }

    internal static void JoinRandomRoom(TypedLobby lobby, byte expectedMaxPlayers, Hashtable expectedProperties, PhotonPlayer local)
    {
        Send(firstProcess, new JObject
        {
            ["op"] = "joinRandom", ["max"] = expectedMaxPlayers, ["props"] = Write(expectedProperties), ["lobby"] = lobby.Name,
            ["lobbyType"] = (int)lobby.Type, ["nick"] = local.NickName, ["playerProps"] = Write(local.CustomProperties)
        });
    }

    internal static void LeaveRoom()
    {
        Send(firstProcess, new JObject { ["op"] = "leave" });
    }

    /// <summary>With the profile of the player an event names for the room server (MatchServer.SenderProfile).</summary>
    internal static void RaiseEvent(byte eventCode, object content, RaiseEventOptions options)
    {
        options = options ?? RaiseEventOptions.Default;
        string[] profile = MatchServer.SenderProfile(eventCode, content);
        // Only Receivers and TargetActors of the options are sent, so CachingOption, InterestGroup
        // and SequenceChannel are dropped; Photon's server keeps events for later joiners by
        // CachingOption and filters them by InterestGroup.
        Send(firstProcess, new JObject
        {
            ["op"] = "event", ["code"] = eventCode, ["content"] = Write(content), ["receivers"] = (int)options.Receivers,
            ["targets"] = options.TargetActors != null ? new JArray(options.TargetActors) : null,
            ["playerId"] = profile != null ? profile[0] : null, ["profile"] = profile != null ? profile[1] : null
        });
    }

    internal static void Rpc(int viewId, string methodName, PhotonTargets target, object[] parameters)
    {
        Send(firstProcess, new JObject { ["op"] = "rpc", ["view"] = viewId, ["method"] = methodName, ["target"] = (int)target, ["args"] = Write(parameters ?? new object[0]) });
    }

    internal static void RoomPropertiesSet(Room room, Hashtable changes)
    {
        Send(firstProcess, new JObject { ["op"] = "roomProps", ["props"] = Write(changes) });
    }

    internal static void RoomStateSet(Room room)
    {
        Send(firstProcess, new JObject { ["op"] = "roomState", ["open"] = room.IsOpen, ["visible"] = room.IsVisible });
    }

    internal static void PlayerPropertiesSet(Hashtable changes)
    {
        Send(firstProcess, new JObject { ["op"] = "playerProps", ["props"] = Write(changes) });
    }

    /// <summary>A chat operation of the second process's chat client (ChatClient's calls of LocalChatServer).</summary>
    internal static void Chat(ChatClient client, JObject operation)
    {
        localChat = client;
        Send(firstProcess, operation);
    }

    private static void SecondReceive(JObject message)
    {
        string op = (string)message["op"];
        Room room = PhotonNetwork.room;
        bool inThatRoom = room != null && room.Name == (string)message["room"];
        switch (op)
        {
            case "joined":
                Room mirror = new Room((string)message["room"], new RoomOptions
                {
                    MaxPlayers = (byte)message["max"], IsOpen = (bool)message["open"], IsVisible = (bool)message["visible"],
                    CustomRoomProperties = (Hashtable)Read(message["props"])
                }, new TypedLobby((string)message["lobby"], (LobbyType)(int)message["lobbyType"])) { Mirrored = true };
                foreach (JToken player in message["players"])
                {
                    if ((int)player["id"] != (int)message["you"]) mirror.AddPlayer(Player(player), (int)player["id"]);
                }
                PhotonNetwork.EnterMirroredRoom(mirror, (int)message["you"], (bool)message["created"]);
                break;
            case "createFailed":
                PhotonNetwork.RelayedFailure(PhotonNetworkingMessage.OnPhotonCreateRoomFailed, LocalRoomServer.GameIdAlreadyExists, "A game with the specified id already exists.");
                break;
            case "randomFailed":
                PhotonNetwork.RelayedFailure(PhotonNetworkingMessage.OnPhotonRandomJoinFailed, LocalRoomServer.NoRandomMatchFound, "No match found");
                break;
            case "event":
                if (inThatRoom) PhotonNetwork.Deliver(room, PhotonNetwork.player, (byte)message["code"], Read(message["content"]), (int)message["sender"]);
                break;
            case "rpc":
                if (inThatRoom) PhotonNetwork.SendRpc(PhotonNetwork.player, (int)message["view"], (string)message["method"], (object[])Read(message["args"]));
                break;
            case "otherJoined":
                if (!inThatRoom) break;
                PhotonPlayer joined = Player(message["player"]);
                room.AddPlayer(joined, (int)message["player"]["id"]);
                PhotonNetwork.OnOtherJoined(room, joined);
                break;
            case "otherLeft":
                if (!inThatRoom) break;
                foreach (PhotonPlayer other in room.Players)
                {
                    if (other.ID != (int)message["id"]) continue;
                    PhotonPlayer oldMaster = room.MasterClient;
                    room.RemovePlayer(other);
                    PhotonNetwork.OnOtherLeft(room, other, oldMaster);
                }
                break;
            case "roomProps":
                if (inThatRoom) room.ApplyProperties((Hashtable)Read(message["props"]));
                break;
            case "playerProps":
                if (!inThatRoom) break;
                foreach (PhotonPlayer other in room.Players)
                {
                    if (other.ID == (int)message["id"]) other.ApplyProperties((Hashtable)Read(message["props"]));
                }
                break;
            case "messages":
                string[] senders = message["senders"].ToObject<string[]>();
                object[] messages = (object[])Read(message["messages"]);
                string channelName = (string)message["channel"];
                if (localChat != null) localChat.Deliver(l => l.OnGetMessages(channelName, senders, messages));
                break;
            case "private":
                string sender = (string)message["sender"];
                object privateMessage = Read(message["message"]);
                string privateChannel = (string)message["channel"];
                if (localChat != null) localChat.Deliver(l => l.OnPrivateMessage(sender, privateMessage, privateChannel));
                break;
            case "status":
                string user = (string)message["user"];
                int status = (int)message["status"];
                bool gotMessage = (bool)message["gotMessage"];
                object statusMessage = Read(message["message"]);
                if (localChat != null) localChat.Deliver(l => l.OnStatusUpdate(user, status, gotMessage, statusMessage));
                break;
        }
    }

    private static PhotonPlayer Player(JToken player)
    {
        PhotonPlayer mirrored = new PhotonPlayer { NickName = (string)player["nick"] };
        mirrored.CustomProperties.Merge((Hashtable)Read(player["props"]) ?? new Hashtable());
        return mirrored;
    }

    // ---- The first player's process: each second player is a RemoteActor and a chat client of this process.

    private static void Accept(TcpClient tcp)
    {
        Link link = new Link(tcp);
        RemoteActor actor = new RemoteActor(null);
        actor.OnEvent = (code, content, senderId) => Send(link, new JObject { ["op"] = "event", ["room"] = RoomOf(actor), ["code"] = code, ["content"] = Write(content), ["sender"] = senderId });
        actor.OnRpc = (viewId, methodName, args) => Send(link, new JObject { ["op"] = "rpc", ["room"] = RoomOf(actor), ["view"] = viewId, ["method"] = methodName, ["args"] = Write(args) });
        actor.OnOtherJoined = player => Send(link, new JObject { ["op"] = "otherJoined", ["room"] = RoomOf(actor), ["player"] = Snapshot(player) });
        actor.OnOtherLeft = id => Send(link, new JObject { ["op"] = "otherLeft", ["room"] = RoomOf(actor), ["id"] = id });
        actor.OnRoomPropertiesSet = changes => Send(link, new JObject { ["op"] = "roomProps", ["room"] = RoomOf(actor), ["props"] = Write(changes) });
        actor.OnPlayerPropertiesSet = (player, changes) => Send(link, new JObject { ["op"] = "playerProps", ["room"] = RoomOf(actor), ["id"] = player.ID, ["props"] = Write(changes) });
        ChatClient[] chat = new ChatClient[1];
        links.Add(link);
        link.Start(message => FirstReceive(link, actor, chat, message), () =>
        {
            // The second player's process is gone: it leaves its room, and its friends see it offline.
            links.Remove(link);
            actor.LeaveRoom();
            if (chat[0] != null) LocalChatServer.Disconnect(chat[0]);
            chat[0] = null;
        });
    }

    private static void FirstReceive(Link link, RemoteActor actor, ChatClient[] chat, JObject message)
    {
        PhotonPlayer player = actor.Player;
        switch ((string)message["op"])
        {
            case "create":
            case "joinRandom":
                actor.LeaveRoom();
                player.NickName = (string)message["nick"];
                player.CustomProperties.Clear();
                player.CustomProperties.Merge((Hashtable)Read(message["playerProps"]) ?? new Hashtable());
                TypedLobby lobby = new TypedLobby((string)message["lobby"], (LobbyType)(int)message["lobbyType"]);
                bool create = (string)message["op"] == "create";
                Room room;
                if (create)
                {
                    room = LocalRoomServer.Create((string)message["room"], new RoomOptions
                    {
                        MaxPlayers = (byte)message["max"], IsOpen = (bool)message["open"], IsVisible = (bool)message["visible"],
                        CustomRoomProperties = (Hashtable)Read(message["props"])
                    }, lobby);
                }
                else
                {
                    room = LocalRoomServer.FindRandom(lobby, (byte)message["max"], (Hashtable)Read(message["props"]));
                }
                if (room == null)
                {
                    Send(link, new JObject { ["op"] = create ? "createFailed" : "randomFailed" });
                    return;
                }
                // A room created closed (a bot match's) is the creator's still.
                if (create) room.AddPlayer(player);
                else actor.JoinRoom(room.Name);
                JArray players = new JArray();
                foreach (PhotonPlayer inRoom in room.Players) players.Add(Snapshot(inRoom));
                Send(link, new JObject
                {
                    ["op"] = "joined", ["created"] = create, ["room"] = room.Name, ["max"] = room.MaxPlayers, ["open"] = room.IsOpen,
                    ["visible"] = room.IsVisible, ["props"] = Write(room.CustomProperties), ["lobby"] = room.Lobby.Name,
                    ["lobbyType"] = (int)room.Lobby.Type, ["players"] = players, ["you"] = player.ID
                });
                break;
            case "leave":
                actor.LeaveRoom();
                break;
            case "event":
                if ((string)message["playerId"] != null) MatchServer.SentProfiles[(string)message["playerId"]] = (string)message["profile"];
                JToken targets = message["targets"];
                actor.RaiseEvent((byte)message["code"], Read(message["content"]), new RaiseEventOptions
                {
                    Receivers = (ReceiverGroup)(int)message["receivers"],
                    TargetActors = targets != null && targets.Type != JTokenType.Null ? targets.ToObject<int[]>() : null
                });
                break;
            case "rpc":
                if (player.Room != null && player.Room.PlayerCount > 1) actor.RPC((int)message["view"], (string)message["method"], (PhotonTargets)(int)message["target"], (object[])Read(message["args"]));
                break;
            case "roomProps":
                if (player.Room != null) player.Room.ApplyProperties((Hashtable)Read(message["props"]), player);
                break;
            case "roomState":
                if (player.Room == null) break;
                player.Room.IsOpen = (bool)message["open"];
                player.Room.IsVisible = (bool)message["visible"];
                break;
            case "playerProps":
                player.ApplyProperties((Hashtable)Read(message["props"]));
                break;
            case "chatConnect":
                if (chat[0] != null) LocalChatServer.Disconnect(chat[0]);
                chat[0] = ChatClient.Relayed((string)message["user"], new ChatForwarder(link));
                LocalChatServer.Connect(chat[0]);
                break;
            case "chatDisconnect":
                if (chat[0] != null) LocalChatServer.Disconnect(chat[0]);
                chat[0] = null;
                break;
            case "subscribe":
                if (chat[0] != null) LocalChatServer.Subscribe(chat[0], (string)message["channel"], (int)message["history"]);
                break;
            case "unsubscribe":
                if (chat[0] != null) LocalChatServer.Unsubscribe(chat[0], (string)message["channel"]);
                break;
            case "publish":
                if (chat[0] != null) LocalChatServer.Publish(chat[0], (string)message["channel"], Read(message["message"]));
                break;
            case "sendPrivate":
                if (chat[0] != null) LocalChatServer.SendPrivate(chat[0], (string)message["target"], Read(message["message"]));
                break;
            case "setStatus":
                if (chat[0] != null) chat[0].SetOnlineStatus((int)message["status"], Read(message["message"]));
                break;
            case "addFriend":
                if (chat[0] != null) chat[0].AddFriends(new[] { (string)message["friend"] });
                break;
            case "removeFriend":
                if (chat[0] != null) chat[0].RemoveFriends(new[] { (string)message["friend"] });
                break;
        }
    }

    private static string RoomOf(RemoteActor actor)
    {
        return actor.Player.Room != null ? actor.Player.Room.Name : null;
    }

    private static JObject Snapshot(PhotonPlayer player)
    {
        return new JObject { ["id"] = player.ID, ["nick"] = player.NickName, ["props"] = Write(player.CustomProperties) };
    }

    /// <summary>What the chat of this process tells a second player's chat client goes over its line.</summary>
    private class ChatForwarder : IChatClientListener
    {
        private readonly Link link;

        public ChatForwarder(Link link)
        {
            this.link = link;
        }

        public void OnGetMessages(string channelName, string[] senders, object[] messages)
        {
            Send(link, new JObject { ["op"] = "messages", ["channel"] = channelName, ["senders"] = new JArray(senders), ["messages"] = Write(messages) });
        }

        public void OnPrivateMessage(string sender, object message, string channelName)
        {
            Send(link, new JObject { ["op"] = "private", ["sender"] = sender, ["message"] = Write(message), ["channel"] = channelName });
        }

        public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
        {
            Send(link, new JObject { ["op"] = "status", ["user"] = user, ["status"] = status, ["gotMessage"] = gotMessage, ["message"] = Write(message) });
        }

        /// <summary>
        /// These empty callbacks send nothing over the line, so a second player's chat client hears
        /// nothing from them about connecting, state changes or subscription results, while Photon
        /// Chat's server does answer a connect, a subscribe and an unsubscribe.
        /// </summary>
        public void DebugReturn(DebugLevel level, string message) { }
        public void OnDisconnected() { }
        public void OnConnected() { }
        public void OnChatStateChange(ChatState state) { }
        public void OnSubscribed(string[] channels, bool[] results) { }
        public void OnUnsubscribed(string[] channels) { }
        public void OnUserSubscribed(string channel, string user) { }
        public void OnUserUnsubscribed(string channel, string user) { }
    }

    // ---- The line: one JSON object a line each way; lines read on a thread of their own are handled on the player loop.

    private static void Send(Link link, JObject message)
    {
        // Every message goes over one TCP stream, so each one arrives, in the order it was sent,
        // unlike Photon, where events and RPCs can also be sent unreliably and then may be lost.
        if (link != null) link.Write(message.ToString(Formatting.None));
    }

    private class Link
    {
        private readonly TcpClient tcp;
        private readonly StreamWriter writer;
        private bool closed;

        public Link(TcpClient tcp)
        {
            this.tcp = tcp;
            tcp.NoDelay = true;
            writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
        }

        public void Start(Action<JObject> receive, Action ended)
        {
            StreamReader reader = new StreamReader(tcp.GetStream(), new UTF8Encoding(false));
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        JObject message = JObject.Parse(line);
                        arrived.Enqueue(() => receive(message));
                    }
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                arrived.Enqueue(ended);
            }) { IsBackground = true }.Start();
        }

        public void Write(string line)
        {
            lock (writer)
            {
                if (closed) return;
                try
                {
                    writer.WriteLine(line);
                }
                catch (IOException)
                {
                    closed = true;
                }
            }
        }

        public void Close()
        {
            lock (writer) closed = true;
            tcp.Close();
        }
    }

    // ---- Values: strings as they are; numbers and other primitives with their type; byte arrays, arrays, tables;
    // the types the game registers with PhotonPeer as their code and bytes.

    internal static JToken Write(object value)
    {
        if (value == null) return JValue.CreateNull();
        byte code;
        byte[] bytes;
        if (PhotonPeer.Serialize(value, out code, out bytes)) return new JObject { ["custom"] = code, ["bytes"] = Convert.ToBase64String(bytes) };
        if (value is string) return (string)value;
        if (value is byte[]) return new JObject { ["bytes"] = Convert.ToBase64String((byte[])value) };
        Hashtable table = value as Hashtable;
        if (table != null)
        {
            JArray entries = new JArray();
            foreach (KeyValuePair<object, object> entry in table) entries.Add(new JArray(Write(entry.Key), Write(entry.Value)));
            return new JObject { ["table"] = entries };
        }
        Array array = value as Array;
        if (array != null)
        {
            JArray items = new JArray();
            foreach (object item in array) items.Add(Write(item));
            return new JObject { ["array"] = array.GetType().GetElementType().FullName, ["items"] = items };
        }
        // Photon's serializer also takes Dictionary<TKey, TValue>, which throws here unless the
        // game registers it; the other way round, IsPrimitive lets char, sbyte, ushort, uint and
        // ulong through, which Photon's protocol has no type for.
        if (!value.GetType().IsPrimitive) throw new NotSupportedException("PhotonRelay cannot send a " + value.GetType() + "; the game registers no serializer for it.");
        return new JObject { ["type"] = value.GetType().FullName, ["value"] = JToken.FromObject(value) };
    }

    internal static object Read(JToken token)
    {
        if (token == null || token.Type == JTokenType.Null) return null;
        if (token.Type == JTokenType.String) return (string)token;
        JObject value = (JObject)token;
        if (value["custom"] != null) return PhotonPeer.Deserialize((byte)value["custom"], Convert.FromBase64String((string)value["bytes"]));
        if (value["bytes"] != null) return Convert.FromBase64String((string)value["bytes"]);
        if (value["table"] != null)
        {
            Hashtable table = new Hashtable();
            foreach (JToken entry in value["table"]) table[Read(entry[0])] = Read(entry[1]);
            return table;
        }
        if (value["array"] != null)
        {
            JArray items = (JArray)value["items"];
            Array array = Array.CreateInstance(Type.GetType((string)value["array"]) ?? typeof(object), items.Count);
            for (int i = 0; i < items.Count; i++) array.SetValue(Read(items[i]), i);
            return array;
        }
        return value["value"].ToObject(Type.GetType((string)value["type"]));
    }
}
