// Stand-in for Photon: another player's client. The game's GlobalContext is static, so a second game client cannot
// run in this process; a RemoteActor is a listener that joins the rooms of this process as another actor: events
// and RPCs sent to it arrive at its callbacks, and its joining, leaving, events and RPCs reach the local client.
// A second player's process is one (PhotonRelay): its callbacks go over the line to that process.
using System;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Lite;

public class RemoteActor
{
    /// <summary>Events that reach this actor: code, content as the wire gives it back, sender's actor number (0: the room server).</summary>
    public PhotonNetwork.EventCallback OnEvent;

    /// <summary>RPCs that reach this actor: the view id, the method name and the arguments as the wire gives them back.</summary>
    public Action<int, string, object[]> OnRpc;

    /// <summary>Another player joined this actor's room.</summary>
    public Action<PhotonPlayer> OnOtherJoined;

    /// <summary>Another player (by its actor number) left this actor's room.</summary>
    public Action<int> OnOtherLeft;

    /// <summary>Another player changed the properties of this actor's room.</summary>
    public Action<Hashtable> OnRoomPropertiesSet;

    /// <summary>Another player of this actor's room changed its properties.</summary>
    public Action<PhotonPlayer, Hashtable> OnPlayerPropertiesSet;

    public RemoteActor(string nickName)
    {
        Player = new PhotonPlayer { NickName = nickName, Actor = this };
    }

    public PhotonPlayer Player { get; private set; }

    /// <summary>False when the room does not exist, is closed or full, or this actor is in a room already.</summary>
    public bool JoinRoom(string roomName)
    {
        Room room = LocalRoomServer.Find(roomName);
        if (room == null || Player.Room != null || !room.IsOpen || (room.MaxPlayers != 0 && room.PlayerCount >= room.MaxPlayers)) return false;
        room.AddPlayer(Player);
        PhotonNetwork.OnOtherJoined(room, Player);
        return true;
    }

    public void LeaveRoom()
    {
        Room room = Player.Room;
        if (room == null) return;
        PhotonPlayer oldMaster = room.MasterClient;
        LocalRoomServer.Leave(room, Player);
        PhotonNetwork.OnOtherLeft(room, Player, oldMaster);
    }

    /// <summary>As PhotonNetwork.RaiseEvent, from this actor; false outside a room or for the reserved codes from 200.</summary>
    public bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions options)
    {
        if (Player.Room == null || eventCode >= 200) return false;
        PhotonNetwork.SendEvent(Player.Room, Player, eventCode, eventContent, options);
        return true;
    }

    /// <summary>An RPC from this actor to the local client's view of that id, when the local client is in the room.</summary>
    public void RPC(int viewId, string methodName, PhotonTargets target, params object[] parameters)
    {
        Room room = Player.Room;
        if (room == null) return;
        if (target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered) room.BufferRpc(Player, viewId, methodName, parameters);
        foreach (PhotonPlayer other in room.Players)
        {
            if (other != Player && (target != PhotonTargets.MasterClient || other == room.MasterClient)) PhotonNetwork.SendRpc(other, viewId, methodName, parameters);
        }
    }
}
