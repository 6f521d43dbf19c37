// Stand-in for Photon PUN: a room of this process (the local client's, or one other actors are in).
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class Room : RoomInfo
{
    private readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    private readonly List<BufferedRpc> bufferedRpcs = new List<BufferedRpc>();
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

    /// <summary>The room server's record of this room's match (MatchServer).</summary>
    internal MatchServer.Match Match { get; set; }

    /// <summary>
    /// Players get actor numbers in the order they join, starting at 1; the first one is the master client.
    /// The buffered RPCs of the others reach the new player.
    /// </summary>
    internal void AddPlayer(PhotonPlayer player)
    {
        player.ID = ++lastActorNumber;
        player.Room = this;
        players.Add(player);
        foreach (BufferedRpc rpc in bufferedRpcs)
        {
            PhotonNetwork.SendRpc(player, rpc.ViewId, rpc.MethodName, rpc.Parameters);
        }
    }

    /// <summary>The player's buffered RPCs leave with it.</summary>
    internal void RemovePlayer(PhotonPlayer player)
    {
        players.Remove(player);
        bufferedRpcs.RemoveAll(rpc => rpc.Sender == player);
        player.ID = -1;
        player.Room = null;
    }

    /// <summary>Kept as the wire holds it when sent, for players who join later.</summary>
    internal void BufferRpc(PhotonPlayer sender, int viewId, string methodName, object[] parameters)
    {
        object[] sent = (object[])PhotonPeer.OverTheWire(parameters ?? new object[0]);
        bufferedRpcs.Add(new BufferedRpc { Sender = sender, ViewId = viewId, MethodName = methodName, Parameters = sent });
    }

    private class BufferedRpc
    {
        public PhotonPlayer Sender;
        public int ViewId;
        public string MethodName;
        public object[] Parameters;
    }
}
