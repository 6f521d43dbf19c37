// Stand-in for Photon PUN: what is known of a room (name, state, custom properties).
using ExitGames.Client.Photon;

public class RoomInfo
{
    protected readonly Hashtable customProperties = new Hashtable();

    internal RoomInfo(string name)
    {
        Name = name;
    }

    public string Name { get; private set; }

    public Hashtable CustomProperties
    {
        get { return customProperties; }
    }
}
