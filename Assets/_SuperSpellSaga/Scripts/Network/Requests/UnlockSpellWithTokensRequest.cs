/*
 * Posts a hero id and a spell slot id to unlock that slot's spell with tokens, and resolves with
 * the resulting Reward. The user-update handle is registered before sending. It is then passed,
 * with the SPELL_UNLOCK condition type and the backend reward result, to BackendResponseHandler,
 * whose returned Reward resolves the outer promise.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class UnlockSpellWithTokensRequest : ASuperSpellBackendRequest<UnlockSpellWithTokensRequest>
    {
        public const string PATH = "spelltree/unlockspellwithtokens";

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise<Reward> SendRequest(string heroId, int spellSlotId, bool withIndicator)
        {
            BackendGenericPair<string, int> request = new()
            {
                valueOne = heroId,
                valueTwo = spellSlotId
            };

            UserUpdateHandle handle = BackendResponseHandler.RegisterUserUpdate();

            // Callers get the Reward only after it has been applied. An exception from
            // HandleBackendReward rejects this promise, just as a failed request does.
            Promise<Reward> returnPromise = new();
            SendRequest<BackendRewardResult>(request, withIndicator, DefaultExceptionHandler)
                    .Then(response => 
                {
                    Reward reward = BackendResponseHandler.HandleBackendReward(handle, EConditionType.SPELL_UNLOCK, response);
                    returnPromise.Resolve(reward);
                })
                    .Catch(ex =>
                {
                    returnPromise.Reject(ex);
                });

            return returnPromise;
        }
    }
}
