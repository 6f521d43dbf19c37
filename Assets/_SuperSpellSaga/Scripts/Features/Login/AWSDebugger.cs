/*
 * On Awake, attaches the AWS Unity SDK initializer to this object. It also offers an inspector
 * context-menu command that asks Amazon Cognito for an identity id. The id, or the error message
 * on failure, is stored in the serialized Id field, where it can be viewed.
 */
using Amazon;
using Amazon.CognitoIdentity;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Login
{
    public class AWSDebugger : MonoBehaviour
    {
        [SerializeField]
        private string Id;

        public void Awake()
        {
            Amazon.UnityInitializer.AttachToGameObject(gameObject);
        }

        [ContextMenu("Get Id")]
        public void GetId()
        {
            CognitoAWSCredentials credentials = new CognitoAWSCredentials("YOUR_IDENTITY_POOL_ID", RegionEndpoint.USEast1);
            // The callback runs asynchronously, so Id changes only after the request completes,
            // not when GetId returns.
            credentials.GetIdentityIdAsync((AmazonCognitoIdentityResult<string> result) =>
            {
                if (result.Exception != null)
                {
                    Id = result.Exception.Message;
                }
                else
                {
                    Id = result.Response;
                }
            });
        }
    }
}
