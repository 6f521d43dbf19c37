/// <summary>
/// Load-balancing settings: authentication modes, byte keys for encryption parameters, and
/// byte-backed enums for join mode, lobby type, matchmaking, property scope and receiver groups.
/// </summary>
public enum AuthModeOption {
	Auth,
	AuthOnce,
	AuthOnceWss
}

/// <summary>
/// Holds byte constants 0, 1 and 2 instead of enum members, so they can be used directly wherever a
/// byte key is expected.
/// </summary>
public static class EncryptionDataParameters {
	public const byte Mode = 0;
	public const byte Secret1 = 1;
	public const byte Secret2 = 2;
}

public enum EncryptionMode {
	PayloadEncryption = 0,
	DatagramEncryption = 10
}

public enum JoinMode : byte {
	Default = 0,
	CreateIfNotExists = 1,
	JoinOrRejoin = 2,
	RejoinOnly = 3
}

public enum LobbyType : byte {
	Default = 0,
	SqlLobby = 2,
	AsyncRandomLobby = 3
}

public enum MatchmakingMode : byte {
	FillRoom = 0,
	SerialMatching = 1,
	RandomMatching = 2
}

/// <summary>
/// These are bit flags, so GameAndActor is 0x01 | 0x02 = 0x03, and a flag check with &amp; matches
/// either part.
/// </summary>
[System.Flags]
public enum PropertyTypeFlag : byte {
	None = 0x00,
	Game = 0x01,
	Actor = 0x02,
	GameAndActor = Game | Actor
}

public enum ReceiverGroup : byte {
	Others = 0,
	All = 1,
	MasterClient = 2
}
