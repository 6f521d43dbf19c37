/*
 * Sends a named cheat with arbitrary arguments to the admin endpoint. It always shows the
 * indicator and only logs failures.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class CheatBackendRequest : ASuperSpellBackendRequest<CheatBackendRequest>
    {
        public const string PATH = "admin/cheat"; 

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise<TResponse> SendRequest<TResponse>(string cheat, params  object[] parameters)
        {
            var body = new BackendCheatData
            {
                cheat = cheat,
                parameters = new string[parameters.Length]
            };
            // Each argument becomes its ToString text in the same position, and null becomes an
            // empty string. For example, (5, null, true) is sent as "5", "", "True".
            for (int i = 0; i < parameters.Length; i++)
            {
                var parameterValue = parameters[i];
                body.parameters[i] = parameterValue != null ? parameterValue.ToString() : string.Empty;
            }
            return SendRequest<TResponse>(body, true, LogExceptionHandler);
        }
    }
}
