/*
 * ScriptableObject provider that builds a BestHTTP backend connection from inspector-set AWS
 * connection info, timeouts and retry count. RequestConnection reads the info through
 * GetAwsConnectionInfo. It wraps the Unity JSON serializer and a DefaultEncrypter keyed with the
 * info's AES key in a Base64Serializer. It then applies the three tuning values to a new
 * connection on each call.
 */
using Galbezo.Network.Connection;
using Galbezo.Network.ConnectionProvider;
using Galbezo.Network.Encrypter;
using Galbezo.Network.Serializer;
using SuperSpellSaga.Network.ConnectionProvider;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Network.ConnectionProvider
{
    [CreateAssetMenu(fileName = "BestHttpAwsConnectionProvider", menuName = "Galbezo/Network/Connection Provider - Best HTTP + AWS")]
    public class BestHttpAwsConnectionProvider : AUnityConnectionProvider
    {
        /// <summary>
        /// GetAwsConnectionInfo returns this as is. If it is left unassigned, RequestConnection
        /// fails when it reads AesKey.
        /// </summary>
        [SerializeField] private AwsConnectionInfo defaultConnection = null;

        [SerializeField] private float connectionTimeout = 2f;
        
        [SerializeField] private float requestTimeout = 10f;
        
        [SerializeField] private int retryCount = 3;

        public override IBackendConnetion RequestConnection()
        {
            AwsConnectionInfo awsConnectionInfo = GetAwsConnectionInfo();
            ISerializer serializer = null;
            serializer = new Base64Serializer(UnityJsonSerializer.Instance, new DefaultEncrypter(awsConnectionInfo.AesKey, 16));
            BestHttpBackendConnection connetion = new BestHttpBackendConnection(awsConnectionInfo, serializer, awsConnectionInfo);
            connetion.SetConnectionTimeout(connectionTimeout);
            connetion.SetRequestTimeout(requestTimeout);
            connetion.SetRetryTime(retryCount);
            return connetion;
        }

        public override AwsConnectionInfo GetAwsConnectionInfo()
        {
            return defaultConnection;
        }
    }
}
