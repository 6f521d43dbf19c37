// Stand-in for Photon PUN: a networked view; its RPCs run on the object's own components when the local client is a target, and reach the room's other actors (RemoteActor) among the targets.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    private static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();

    private int id;

    /// <summary>Setting the id registers the view under it, so Find returns it.</summary>
    public int viewID
    {
        get { return id; }
        set
        {
            Unregister();
            id = value;
            if (id != 0) views[id] = this;
        }
    }

    public static PhotonView Find(int viewID)
    {
        PhotonView view;
        return views.TryGetValue(viewID, out view) && view != null ? view : null;
    }

    /// <summary>Encryption needs no work here: nothing leaves this machine.</summary>
    public void RpcSecure(string methodName, PhotonTargets target, bool encrypt, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, parameters);
    }

    /// <summary>Calls every [PunRPC] method of that name and parameter count on this object's components.</summary>
    internal void ExecuteRpc(string methodName, object[] parameters)
    {
        object[] args = parameters ?? new object[0];
        bool found = false;
        foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>())
        {
            foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name != methodName || method.GetParameters().Length != args.Length) continue;
                if (!method.IsDefined(typeof(PunRPC), true)) continue;
                found = true;
                method.Invoke(behaviour, args);
            }
        }
        if (!found) Debug.LogError("PhotonView with ID " + id + " has no RPC method '" + methodName + "' taking " + args.Length + " parameter(s).");
    }

    protected virtual void OnDestroy()
    {
        Unregister();
    }

    private void Unregister()
    {
        PhotonView registered;
        if (id != 0 && views.TryGetValue(id, out registered) && ReferenceEquals(registered, this)) views.Remove(id);
    }
}

[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute
{
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered
}

/// <summary>Why a connection ended or could not be made (PUN's codes). The local stand-in fails to connect, or loses its
/// connection by timeout, when the engine reports no internet reachability.</summary>
public enum DisconnectCause
{
    ExceptionOnConnect = 1023,
    InternalReceiveException = 1039,
    DisconnectByClientTimeout = 1040
}

/// <summary>Sender and time of a message or instantiation. The local stand-in instantiates nothing over the network.</summary>
public struct PhotonMessageInfo
{
}

/// <summary>The stream an observed component writes its state to. Nothing is observed across processes here.</summary>
public class PhotonStream
{
}

/// <summary>The callbacks PUN sends to MonoBehaviours, by method name.</summary>
public enum PhotonNetworkingMessage
{
    OnConnectedToPhoton,
    OnLeftRoom,
    OnCreatedRoom,
    OnPhotonCreateRoomFailed,
    OnJoinedLobby,
    OnJoinedRoom,
    OnPhotonRandomJoinFailed,
    OnConnectedToMaster,
    OnDisconnectedFromPhoton,
    OnPhotonCustomRoomPropertiesChanged,
    OnPhotonPlayerPropertiesChanged,
    OnPhotonPlayerConnected,
    OnPhotonPlayerDisconnected,
    OnMasterClientSwitched,
    OnFailedToConnectToPhoton,
    OnConnectionFail
}
