// Stand-in for Photon (the Lite room server): the rooms of this process; there is no remote server. A second player's
// process uses those of the first (PhotonRelay).
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Lite
{
    /// <summary>
    /// Keeps the rooms that exist in this process. A room lives while a player is in it.
    /// </summary>
    internal static class LocalRoomServer
    {
        public const short GameIdAlreadyExists = 32766;
        public const short NoRandomMatchFound = 32760;

        private static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

        /// <summary>Returns null if a room of that name exists already; a null name gets a new unique one.</summary>
        public static Room Create(string name, RoomOptions options, TypedLobby lobby)
        {
            if (string.IsNullOrEmpty(name)) name = Guid.NewGuid().ToString();
            if (rooms.ContainsKey(name)) return null;
            Room room = new Room(name, options ?? new RoomOptions(), lobby ?? TypedLobby.Default);
            rooms.Add(name, room);
            return room;
        }

        /// <summary>
        /// An open, visible room of the lobby with a free place and, where given, the wanted player count and properties.
        /// A SQL lobby filter is not evaluated: the only rooms here are those of the two players' clients.
        /// </summary>
        public static Room FindRandom(TypedLobby lobby, byte expectedMaxPlayers, Hashtable expectedProperties)
        {
            string lobbyName = (lobby ?? TypedLobby.Default).Name;
            foreach (Room room in rooms.Values)
            {
                if (!room.IsOpen || !room.IsVisible || room.Lobby.Name != lobbyName) continue;
                if (expectedMaxPlayers != 0 && room.MaxPlayers != expectedMaxPlayers) continue;
                if (room.MaxPlayers != 0 && room.PlayerCount >= room.MaxPlayers) continue;
                if (expectedProperties != null && !HasProperties(room, expectedProperties)) continue;
                return room;
            }
            return null;
        }

        private static bool HasProperties(Room room, Hashtable expected)
        {
            foreach (KeyValuePair<object, object> entry in expected)
            {
                if (!Equals(room.CustomProperties[entry.Key], entry.Value)) return false;
            }
            return true;
        }

        /// <summary>The room of that name; null when none exists.</summary>
        public static Room Find(string name)
        {
            Room room;
            return name != null && rooms.TryGetValue(name, out room) ? room : null;
        }

        public static void Leave(Room room, PhotonPlayer player)
        {
            room.RemovePlayer(player);
            if (room.PlayerCount == 0) rooms.Remove(room.Name);
        }
    }
}
