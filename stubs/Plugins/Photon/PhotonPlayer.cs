// Stand-in for Photon PUN: a player (the local one; there are no remote players in this process).
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    private readonly Hashtable customProperties = new Hashtable();

    internal PhotonPlayer()
    {
        ID = -1;
    }

    /// <summary>The actor number in the current room; -1 outside a room.</summary>
    public int ID { get; internal set; }

    public string NickName { get; set; }

    public Hashtable CustomProperties
    {
        get { return customProperties; }
    }

    /// <summary>Merged into the player's properties (null removes a key); inside a room the change is reported to the room.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        customProperties.Merge(propertiesToSet);
        PhotonNetwork.OnPlayerPropertiesSet(this, propertiesToSet);
    }

    public override string ToString()
    {
        return "#" + ID + " '" + NickName + "'";
    }
}
