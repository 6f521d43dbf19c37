// Stand-in for Photon PUN: a room of this process (the local client's, or one other actors are in), or, in a second
// player's process, the mirror of the first one's room the local client is in (PhotonRelay).
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class Room : RoomInfo
{
    private readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    private readonly List<BufferedRpc> bufferedRpcs = new List<BufferedRpc>();
    private int lastActorNumber;
    private bool isOpen;
    private bool isVisible;

    internal Room(string name, RoomOptions options, TypedLobby lobby) : base(name)
    {
        MaxPlayers = options.MaxPlayers;
        IsOpen = options.IsOpen;
        IsVisible = options.IsVisible;
        Lobby = lobby;
        if (options.CustomRoomProperties != null) customProperties.Merge(options.CustomRoomProperties);
    }

    /// <summary>A mirror's change goes to the first player's process, whose room it mirrors.</summary>
    public bool IsOpen
    {
        get { return isOpen; }
        set
        {
            isOpen = value;
            if (Mirrored) PhotonRelay.RoomStateSet(this);
        }
    }

    public bool IsVisible
    {
        get { return isVisible; }
        set
        {
            isVisible = value;
            if (Mirrored) PhotonRelay.RoomStateSet(this);
        }
    }

    /// <summary>In a second player's process: the first one's room, mirrored (PhotonRelay).</summary>
    internal bool Mirrored { get; set; }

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
        ApplyProperties(propertiesToSet);
        if (Mirrored) PhotonRelay.RoomPropertiesSet(this, propertiesToSet);
    }

    /// <summary>Merged and reported to the local client and the other actors (not to the one that set them).</summary>
    internal void ApplyProperties(Hashtable changes, PhotonPlayer setBy = null)
    {
        customProperties.Merge(changes);
        PhotonNetwork.OnRoomPropertiesSet(this, changes);
        TellActors(setBy, actor => { if (actor.OnRoomPropertiesSet != null) actor.OnRoomPropertiesSet(changes); });
    }

    /// <summary>Each actor of the room but the one left out.</summary>
    internal void TellActors(PhotonPlayer except, Action<RemoteActor> tell)
    {
        foreach (PhotonPlayer player in players.ToArray())
        {
            if (player != except && player.Actor != null) tell(player.Actor);
        }
    }

    /// <summary>The room server's record of this room's match (MatchServer).</summary>
    internal MatchServer.Match Match { get; set; }

    /// <summary>
    /// Players get actor numbers in the order they join, starting at 1; the first one is the master client.
    /// The buffered RPCs of the others reach the new player, the other actors are told. A mirror takes the actor
    /// number the first player's process gave.
    /// </summary>
    internal void AddPlayer(PhotonPlayer player, int actorNumber = 0)
    {
        player.ID = actorNumber != 0 ? actorNumber : ++lastActorNumber;
        player.Room = this;
        players.Add(player);
        TellActors(player, actor => { if (actor.OnOtherJoined != null) actor.OnOtherJoined(player); });
        foreach (BufferedRpc rpc in bufferedRpcs)
        {
            PhotonNetwork.SendRpc(player, rpc.ViewId, rpc.MethodName, rpc.Parameters);
        }
    }

    /// <summary>
    /// The player's buffered RPCs leave with it; the other actors are told. Another player keeps its actor number
    /// (the callbacks that tell of its leaving name it); the local client's is -1 outside a room.
    /// </summary>
    internal void RemovePlayer(PhotonPlayer player)
    {
        int actorNumber = player.ID;
        players.Remove(player);
        bufferedRpcs.RemoveAll(rpc => rpc.Sender == player);
        if (player == PhotonNetwork.player) player.ID = -1;
        player.Room = null;
        TellActors(player, actor => { if (actor.OnOtherLeft != null) actor.OnOtherLeft(actorNumber); });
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
