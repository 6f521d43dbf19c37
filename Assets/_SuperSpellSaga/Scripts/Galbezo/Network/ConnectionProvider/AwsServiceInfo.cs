using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Galbezo.Network.ConnectionProvider
{
    /// <summary>
    /// One named service of a backend stage, with its address and API key.
    /// </summary>
    [Serializable]
    public class AwsServiceInfo
    {
        [SerializeField] private string name;
        [SerializeField] private string endpoint;
        [SerializeField] private ObscuredString apiKey;

        public string Name => name;
        public string Endpoint => endpoint;
        public ObscuredString ApiKey => apiKey;
    }
}
