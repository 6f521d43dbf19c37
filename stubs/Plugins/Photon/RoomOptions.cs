// Stand-in for Photon PUN: the options a room is created with.
using ExitGames.Client.Photon;

public class RoomOptions
{
    public RoomOptions()
    {
        IsOpen = true;
        IsVisible = true;
    }

    public bool IsOpen { get; set; }

    public bool IsVisible { get; set; }

    /// <summary>0 means no limit.</summary>
    public byte MaxPlayers { get; set; }

    public int PlayerTtl { get; set; }

    public int EmptyRoomTtl { get; set; }

    public Hashtable CustomRoomProperties { get; set; }

    public string[] CustomRoomPropertiesForLobby { get; set; }

    /// <summary>Server plugins the room asks for; there is no server here, so none runs.</summary>
    public string[] Plugins { get; set; }
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();

    public TypedLobby()
    {
        Name = string.Empty;
        Type = LobbyType.Default;
    }

    public TypedLobby(string name, LobbyType type)
    {
        Name = name ?? string.Empty;
        Type = type;
    }

    public string Name { get; set; }

    public LobbyType Type { get; set; }
}

public class RaiseEventOptions
{
    public static readonly RaiseEventOptions Default = new RaiseEventOptions();

    /// <summary>Who gets the event when no target actors are named; others by default.</summary>
    public ReceiverGroup Receivers { get; set; }

    /// <summary>When set, only these actor numbers get the event.</summary>
    public int[] TargetActors { get; set; }
}
