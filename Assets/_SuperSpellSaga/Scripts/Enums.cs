/// <summary>
/// Global-namespace enums for connection state, ownership, logging level, server kind, view sync
/// and transform or rigidbody serialization options. Each one uses implicit values that start at 0.
/// JoinType is internal, so only code in this assembly can use it.
/// </summary>
public enum ConnectionState {
	Disconnected,
	Connecting,
	Connected,
	Disconnecting,
	InitializingApplication
}

public enum OwnershipOption {
	Fixed,
	Takeover,
	Request
}

public enum PhotonLogLevel {
	ErrorsOnly,
	Informational,
	Full
}

public enum ServerConnection {
	MasterServer,
	GameServer,
	NameServer
}

public enum ViewSynchronization {
	Off,
	ReliableDeltaCompressed,
	Unreliable,
	UnreliableOnChange
}

public enum OnSerializeTransform {
	OnlyPosition,
	OnlyRotation,
	OnlyScale,
	PositionAndRotation,
	All
}

public enum OnSerializeRigidBody {
	OnlyVelocity,
	OnlyAngularVelocity,
	All
}

internal enum JoinType {
	CreateRoom,
	JoinRoom,
	JoinRandomRoom,
	JoinOrCreateRoom
}
