// Stand-in for the AWS SDK for Unity (Amazon, Amazon.CognitoIdentity): there are no credentials; identity requests answer with an error.
using System;
using UnityEngine;

namespace Amazon
{
    /// <summary>
    /// Identity requests never reach a service: GetIdentityIdAsync queues an error result on
    /// PlayerLoopQueue. AttachToGameObject has an empty body here, while the AWS SDK sets itself up
    /// on that object.
    /// </summary>
    public static class UnityInitializer
    {
        public static void AttachToGameObject(GameObject gameObject) { }
    }

    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");

        private RegionEndpoint(string systemName)
        {
            SystemName = systemName;
        }

        public string SystemName { get; private set; }
    }
}

namespace Amazon.CognitoIdentity
{
    public delegate void AmazonCognitoIdentityCallback<T>(AmazonCognitoIdentityResult<T> result);

    public class AmazonCognitoIdentityResult<T>
    {
        internal AmazonCognitoIdentityResult(T response, Exception exception)
        {
            Response = response;
            Exception = exception;
        }

        public T Response { get; private set; }

        public Exception Exception { get; private set; }
    }

    public class CognitoAWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            IdentityPoolId = identityPoolId;
            Region = region;
        }

        public string IdentityPoolId { get; private set; }

        public RegionEndpoint Region { get; private set; }

        /// <summary>No identity service is reachable here: the answer, on the engine player loop, carries an error.</summary>
        public void GetIdentityIdAsync(AmazonCognitoIdentityCallback<string> callback)
        {
            if (callback == null) return;
            AmazonCognitoIdentityResult<string> result = new AmazonCognitoIdentityResult<string>(null, new InvalidOperationException("No AWS credentials are available"));
            PlayerLoopQueue.Enqueue(() => callback(result));
        }
    }
}
