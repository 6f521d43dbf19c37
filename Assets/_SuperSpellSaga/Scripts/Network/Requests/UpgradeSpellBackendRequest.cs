/*
 * Posts a hero id and a spell id, both as strings, to upgrade that spell, then applies the user
 * the backend returns. The user-update handle is registered before the request starts. It is then
 * passed with the returned user to BackendResponseHandler.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class UpgradeSpellBackendRequest : ASuperSpellBackendRequest<UpgradeSpellBackendRequest>
    {
        public const string PATH = "spelltree/upgradespell";

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise SendRequest(string heroId, string spellId, bool withIndicator = true)
        {
            BackendGenericPair<string, string> request = new()
            {
                valueOne =  heroId,
                valueTwo = spellId
            };

            UserUpdateHandle handle = BackendResponseHandler.RegisterUserUpdate();
            
            // The outer promise resolves only after HandleBackendUser has run. It rejects on
            // request failure, and also when that call throws. DefaultExceptionHandler is the
            // handler given to the base request.
            Promise returnPromise = new();
            SendRequest<BackendUser>(request, withIndicator, DefaultExceptionHandler)
                    .Then(backendUser =>
            {
                BackendResponseHandler.HandleBackendUser(handle, backendUser);
                returnPromise.Resolve();
            })
                    .Catch(ex =>
            {
                returnPromise.Reject(ex);
            });

            return returnPromise;
        }

    }
}
