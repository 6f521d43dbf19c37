// Stand-in for Photon PUN: the room the local client is in; kept in this process only.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class Room : RoomInfo
{
    private readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    private int lastActorNumber;

    internal Room(string name, RoomOptions options, TypedLobby lobby) : base(name)
    {
        MaxPlayers = options.MaxPlayers;
        IsOpen = options.IsOpen;
        IsVisible = options.IsVisible;
        Lobby = lobby;
        if (options.CustomRoomProperties != null) customProperties.Merge(options.CustomRoomProperties);
    }

    public bool IsOpen { get; set; }

    public bool IsVisible { get; set; }

    public int PlayerCount
    {
        get { return players.Count; }
    }

    internal byte MaxPlayers { get; private set; }

    internal TypedLobby Lobby { get; private set; }

    internal PhotonPlayer MasterClient
    {
        get { return players.Count > 0 ? players[0] : null; }
    }

    internal PhotonPlayer[] Players
    {
        get { return players.ToArray(); }
    }

    /// <summary>Changed keys are merged into the room's properties (null removes a key) and reported to the room.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        customProperties.Merge(propertiesToSet);
        PhotonNetwork.OnRoomPropertiesSet(this, propertiesToSet);
    }

    /// <summary>Players get actor numbers in the order they join, starting at 1; the first one is the master client.</summary>
    internal void AddPlayer(PhotonPlayer player)
    {
        player.ID = ++lastActorNumber;
        players.Add(player);
    }

    internal void RemovePlayer(PhotonPlayer player)
    {
        players.Remove(player);
        player.ID = -1;
    }
}
