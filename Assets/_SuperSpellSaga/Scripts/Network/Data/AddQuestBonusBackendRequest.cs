/*
 * Posts a map slot's id to the quest bonus endpoint and applies the user the backend returns.
 * SendRequest registers a user-update handle before sending, then passes that handle with the
 * returned user to BackendResponseHandler.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    public class AddQuestBonusBackendRequest : ASuperSpellBackendRequest<AddQuestBonusBackendRequest>
    {
        public const string PATH = "quest/adbonus";
        
        public override string Path => PATH;
        
        public override EHttpMethodType MethodType => EHttpMethodType.POST;
        
        public static IPromise SendRequest(MapSlot slot, bool withIndicator)
        {
            BackendGenericValue<string> request = new()
            {
                value = slot.Id
            };

            UserUpdateHandle handle = BackendResponseHandler.RegisterUserUpdate();

            // The outer promise resolves only after HandleBackendUser has run. It rejects on
            // request failure, and also when that call throws.
            Promise returnPromise = new();
            SendRequest<BackendUser>(request, withIndicator, DefaultExceptionHandler)
                    .Then(user =>
                {
                    BackendResponseHandler.HandleBackendUser(handle, user);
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
