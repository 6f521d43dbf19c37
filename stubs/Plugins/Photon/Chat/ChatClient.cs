// Stand-in for Photon Chat: a chat client connected to the chat of this process (no server), or, in a
// second player's process, to the first one's (PhotonRelay); its answers reach its listener inside
// Service(). With no internet reachability connecting fails and a connection drops.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatClient
    {
        /// <summary>The status a user has while not connected.</summary>
        internal const int OfflineStatus = 0;

        private readonly IChatClientListener listener;
        private readonly Queue<Action> pending = new Queue<Action>();
        private bool relayed;

        public ChatClient(IChatClientListener listener)
        {
            this.listener = listener;
            State = ChatState.Uninitialized;
            Friends = new HashSet<string>();
        }

        /// <summary>
        /// The first player's process: the chat client of a second player's process, connected; what the chat tells
        /// it goes at once to the listener, which sends it over the line.
        /// </summary>
        internal static ChatClient Relayed(string userId, IChatClientListener forwarder)
        {
            return new ChatClient(forwarder) { UserId = userId, State = ChatState.ConnectedToFrontEnd, relayed = true };
        }

        public ChatState State { get; private set; }

        public string ChatRegion { get; set; }

        internal string UserId { get; private set; }

        internal HashSet<string> Friends { get; private set; }

        internal int Status { get; private set; }

        internal object StatusMessage { get; private set; }

        /// <summary>False while a connection exists or is being made; the connection is made in the next Service().</summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (State != ChatState.Uninitialized && State != ChatState.Disconnected) return false;
            UserId = authValues != null ? authValues.UserId : null;
            Friends.Clear();
            ChangeState(ChatState.ConnectingToFrontEnd);
            pending.Enqueue(() =>
            {
                if (State != ChatState.ConnectingToFrontEnd) return;
                if (Offline)
                {
                    Drop();
                    return;
                }
                State = ChatState.ConnectedToFrontEnd;
                LocalChatServer.Connect(this);
                listener.OnChatStateChange(State);
                listener.OnConnected();
            });
            return true;
        }

        public void Disconnect()
        {
            if (State == ChatState.Uninitialized || State == ChatState.Disconnected || State == ChatState.Disconnecting) return;
            LocalChatServer.Disconnect(this);
            Status = OfflineStatus;
            StatusMessage = null;
            ChangeState(ChatState.Disconnecting);
            pending.Enqueue(() =>
            {
                State = ChatState.Disconnected;
                listener.OnChatStateChange(State);
                listener.OnDisconnected();
            });
        }

        /// <summary>Hands everything that arrived since the last call to the listener, in order.</summary>
        public void Service()
        {
            if (State == ChatState.ConnectedToFrontEnd && Offline)
            {
                LocalChatServer.Disconnect(this);
                Status = OfflineStatus;
                StatusMessage = null;
                Drop();
            }
            int count = pending.Count;
            for (int i = 0; i < count; i++)
            {
                pending.Dequeue()();
            }
        }

        /// <summary>Subscribes and then hands out up to messagesFromHistory earlier messages per channel (-1: all).</summary>
        public bool Subscribe(string[] channels, int messagesFromHistory)
        {
            if (!IsReady || channels == null || channels.Length == 0) return false;
            bool[] results = new bool[channels.Length];
            for (int i = 0; i < channels.Length; i++)
            {
                results[i] = true;
            }
            pending.Enqueue(() => listener.OnSubscribed(channels, results));
            foreach (string channel in channels)
            {
                LocalChatServer.Subscribe(this, channel, messagesFromHistory);
            }
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!IsReady || channels == null || channels.Length == 0) return false;
            foreach (string channel in channels)
            {
                LocalChatServer.Unsubscribe(this, channel);
            }
            pending.Enqueue(() => listener.OnUnsubscribed(channels));
            return true;
        }

        /// <summary>Every subscriber of the channel, the sender included, gets the message.</summary>
        public bool PublishMessage(string channelName, object message)
        {
            if (!IsReady || string.IsNullOrEmpty(channelName)) return false;
            return LocalChatServer.Publish(this, channelName, message);
        }

        /// <summary>The target, if connected, and the sender get the message on the channel "sender:target".</summary>
        public bool SendPrivateMessage(string target, object message, bool encrypt)
        {
            if (!IsReady || string.IsNullOrEmpty(target)) return false;
            LocalChatServer.SendPrivate(this, target, message);
            return true;
        }

        /// <summary>Friends of this user who are connected are told of the new status.</summary>
        public bool SetOnlineStatus(int status, object message)
        {
            if (!IsReady) return false;
            Status = status;
            StatusMessage = message;
            LocalChatServer.AnnounceStatus(this, true);
            return true;
        }

        /// <summary>The status of each new friend who is connected follows.</summary>
        public bool AddFriends(string[] friends)
        {
            if (!IsReady || friends == null) return false;
            foreach (string friend in friends)
            {
                if (Friends.Add(friend)) LocalChatServer.TellStatusOf(friend, this);
            }
            return true;
        }

        public bool RemoveFriends(string[] friends)
        {
            if (!IsReady || friends == null) return false;
            foreach (string friend in friends)
            {
                LocalChatServer.RemoveFriend(this, friend);
            }
            return true;
        }

        internal void Deliver(Action<IChatClientListener> callback)
        {
            if (relayed) callback(listener);
            else pending.Enqueue(() => callback(listener));
        }

        private bool IsReady
        {
            get { return State == ChatState.ConnectedToFrontEnd; }
        }

        private static bool Offline
        {
            get { return UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable; }
        }

        private void Drop()
        {
            State = ChatState.Disconnected;
            listener.OnChatStateChange(State);
            listener.OnDisconnected();
        }

        private void ChangeState(ChatState newState)
        {
            State = newState;
            pending.Enqueue(() => listener.OnChatStateChange(newState));
        }
    }
}
