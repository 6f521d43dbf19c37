// Stand-in for Photon Chat: the chat of this process (channels with their history, connected users, friend status),
// which a second player's process joins through the first one's (PhotonRelay); there, each call goes to the first one.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ExitGames.Client.Photon.Chat
{
    internal static class LocalChatServer
    {
        private class Channel
        {
            public readonly List<ChatClient> Subscribers = new List<ChatClient>();
            /// <summary>
            /// Senders and Messages grow with every publish and are never trimmed, so a subscriber
            /// can fetch the whole channel. Photon Chat keeps only a limited history per channel.
            /// </summary>
            public readonly List<string> Senders = new List<string>();
            public readonly List<object> Messages = new List<object>();
        }

        private static readonly Dictionary<string, Channel> channels = new Dictionary<string, Channel>();
        private static readonly List<ChatClient> clients = new List<ChatClient>();

        public static void Connect(ChatClient client)
        {
            if (Relay(client, new JObject { ["op"] = "chatConnect", ["user"] = client.UserId })) return;
            if (!clients.Contains(client)) clients.Add(client);
        }

        /// <summary>The client leaves all its channels and its friends see it offline.</summary>
        public static void Disconnect(ChatClient client)
        {
            if (Relay(client, new JObject { ["op"] = "chatDisconnect" })) return;
            foreach (Channel channel in channels.Values)
            {
                channel.Subscribers.Remove(client);
            }
            clients.Remove(client);
            AnnounceStatus(client, false);
        }

        public static void Subscribe(ChatClient client, string channelName, int messagesFromHistory)
        {
            if (Relay(client, new JObject { ["op"] = "subscribe", ["channel"] = channelName, ["history"] = messagesFromHistory })) return;
            Channel channel = GetChannel(channelName);
            if (!channel.Subscribers.Contains(client)) channel.Subscribers.Add(client);

            int count = channel.Messages.Count;
            int start = messagesFromHistory < 0 ? 0 : count - System.Math.Min(messagesFromHistory, count);
            if (start >= count) return;
            string[] senders = channel.Senders.GetRange(start, count - start).ToArray();
            object[] messages = channel.Messages.GetRange(start, count - start).ToArray();
            client.Deliver(listener => listener.OnGetMessages(channelName, senders, messages));
        }

        public static void Unsubscribe(ChatClient client, string channelName)
        {
            if (Relay(client, new JObject { ["op"] = "unsubscribe", ["channel"] = channelName })) return;
            Channel channel;
            if (channels.TryGetValue(channelName, out channel)) channel.Subscribers.Remove(client);
        }

        /// <summary>False if the sender is not subscribed to the channel.</summary>
        public static bool Publish(ChatClient sender, string channelName, object message)
        {
            if (Relay(sender, new JObject { ["op"] = "publish", ["channel"] = channelName, ["message"] = PhotonRelay.Write(message) })) return true;
            Channel channel;
            if (!channels.TryGetValue(channelName, out channel) || !channel.Subscribers.Contains(sender)) return false;
            channel.Senders.Add(sender.UserId);
            channel.Messages.Add(message);
            string[] senders = { sender.UserId };
            object[] messages = { message };
            foreach (ChatClient subscriber in channel.Subscribers)
            {
                subscriber.Deliver(listener => listener.OnGetMessages(channelName, senders, messages));
            }
            return true;
        }

        public static void SendPrivate(ChatClient sender, string target, object message)
        {
            if (Relay(sender, new JObject { ["op"] = "sendPrivate", ["target"] = target, ["message"] = PhotonRelay.Write(message) })) return;
            string channelName = sender.UserId + ":" + target;
            string senderId = sender.UserId;
            sender.Deliver(listener => listener.OnPrivateMessage(senderId, message, channelName));
            foreach (ChatClient client in clients)
            {
                if (client != sender && client.UserId == target)
                    client.Deliver(listener => listener.OnPrivateMessage(senderId, message, channelName));
            }
        }

        /// <summary>Tells every connected client that has this user as a friend about the user's status.</summary>
        public static void AnnounceStatus(ChatClient user, bool online)
        {
            if (Relay(user, new JObject { ["op"] = "setStatus", ["status"] = user.Status, ["message"] = PhotonRelay.Write(user.StatusMessage) })) return;
            string userId = user.UserId;
            int status = online ? user.Status : ChatClient.OfflineStatus;
            object message = online ? user.StatusMessage : null;
            foreach (ChatClient client in clients)
            {
                if (client != user && client.Friends.Contains(userId))
                    client.Deliver(listener => listener.OnStatusUpdate(userId, status, online, message));
            }
        }

        /// <summary>Tells the client the status of a friend who is connected and has set one.</summary>
        public static void TellStatusOf(string friendId, ChatClient client)
        {
            if (Relay(client, new JObject { ["op"] = "addFriend", ["friend"] = friendId })) return;
            foreach (ChatClient friend in clients)
            {
                if (friend == client || friend.UserId != friendId || friend.Status == ChatClient.OfflineStatus) continue;
                int status = friend.Status;
                object message = friend.StatusMessage;
                client.Deliver(listener => listener.OnStatusUpdate(friendId, status, true, message));
                return;
            }
        }

        public static void RemoveFriend(ChatClient client, string friendId)
        {
            client.Friends.Remove(friendId);
            Relay(client, new JObject { ["op"] = "removeFriend", ["friend"] = friendId });
        }

        /// <summary>In a second player's process: the call goes to the first one's chat (true).</summary>
        private static bool Relay(ChatClient client, JObject call)
        {
            if (!PhotonRelay.IsSecond) return false;
            PhotonRelay.Chat(client, call);
            return true;
        }

        private static Channel GetChannel(string name)
        {
            Channel channel;
            if (!channels.TryGetValue(name, out channel))
            {
                channel = new Channel();
                channels.Add(name, channel);
            }
            return channel;
        }
    }
}
