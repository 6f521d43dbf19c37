using System.Collections.Generic;
using Galbezo.Network.Connection;
using GameUtilities.Communication.Models.api;
using UnityEngine;

namespace Galbezo.Network.ConnectionProvider
{
    /// <summary>
    /// The settings of one backend stage: the address and API key of the backend requests, the
    /// AES key of their payloads, and further named services (such as "match").
    /// </summary>
    [CreateAssetMenu(fileName = "AwsConnectionInfo", menuName = "Galbezo/Network/AWS Connection Info")]
    public class AwsConnectionInfo : ScriptableObject, IModel, IEndpointInfo, IApiKeyInfo
    {
        [SerializeField] private string stage;
        [SerializeField] private string endpoint;
        [SerializeField] private string apiKey;
        [SerializeField] private string aesKey;
        [SerializeField] private List<AwsServiceInfo> services = new List<AwsServiceInfo>();

        public string Stage => stage;
        public string Endpoint => endpoint;
        public string ApiKey => apiKey;
        public string AesKey => aesKey;

        /// <summary>
        /// Returns null when no service has the given name.
        /// </summary>
        public AwsServiceInfo GetServiceInfo(string serviceName)
        {
            foreach (var service in services)
            {
                if (service.Name == serviceName)
                {
                    return service;
                }
            }
            return null;
        }
    }
}
