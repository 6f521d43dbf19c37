using Galbezo.Network.Connection;
using UnityEngine;

namespace Galbezo.Network.ConnectionProvider
{
    /// <summary>
    /// An asset that builds the backend connection and names the connection settings it uses.
    /// </summary>
    public abstract class AUnityConnectionProvider : ScriptableObject
    {
        public abstract IBackendConnetion RequestConnection();

        public abstract AwsConnectionInfo GetAwsConnectionInfo();
    }
}
