// Stand-in for Photon PUN: a player (the local one, or another actor: a RemoteActor listener of this process, or, in a
// second player's process, a player of the first one's room).
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    private readonly Hashtable customProperties = new Hashtable();

    internal PhotonPlayer()
    {
        ID = -1;
    }

    /// <summary>The actor number in the current room; -1 for the local client outside a room.</summary>
    public int ID { get; internal set; }

    /// <summary>The room the player is in; null outside a room.</summary>
    internal Room Room { get; set; }

    /// <summary>The listener that stands for this player's client; null for the local player.</summary>
    internal RemoteActor Actor { get; set; }

    public string NickName { get; set; }

    public Hashtable CustomProperties
    {
        get { return customProperties; }
    }

    /// <summary>
    /// Merged into the player's properties (null removes a key); inside a room the change is reported to the room
    /// (in a second player's process, through the first one's).
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        ApplyProperties(propertiesToSet);
        if (Room != null && Room.Mirrored && Actor == null) PhotonRelay.PlayerPropertiesSet(propertiesToSet);
    }

    /// <summary>Merged and reported to the local client and the room's other actors.</summary>
    internal void ApplyProperties(Hashtable changes)
    {
        customProperties.Merge(changes);
        PhotonNetwork.OnPlayerPropertiesSet(this, changes);
        if (Room != null) Room.TellActors(this, actor => { if (actor.OnPlayerPropertiesSet != null) actor.OnPlayerPropertiesSet(this, changes); });
    }

    public override string ToString()
    {
        return "#" + ID + " '" + NickName + "'";
    }
}
