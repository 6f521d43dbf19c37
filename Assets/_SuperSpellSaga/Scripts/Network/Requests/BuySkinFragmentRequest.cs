/*
 * Buys a number of fragments for a hero skin, identified by the hero's id and the skin's id. It
 * resolves with the Reward the backend grants, handled under the SHOP condition.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class BuySkinFragmentRequest : ASuperSpellBackendRequest<BuySkinFragmentRequest>
    {
        public const string PATH = "hero/buyskinfragment"; 

        public override string Path => PATH;
        
        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise<Reward> SendRequest(HeroSkin skin, int amount, bool withIndicator)
        {
            // The hero id is cast to string for the body; the amount is sent exactly as given.
            var body = new BackendBuySkinFragmentRequest
            {
                heroId = (string) skin.Hero.Id,
                skinId = skin.Id,
                amount = amount
            };

            // Registered before sending so HandleBackendReward can apply the reply against it.
            // Failures both dispatch the failed-request signal and reject the returned promise.
            var handle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise<Reward>();
            SendRequest<BackendRewardResult>(body, withIndicator, DefaultExceptionHandler)
            .Then(response =>
            {
                var result = BackendResponseHandler.HandleBackendReward(handle, EConditionType.SHOP, response);
                returnPromise.Resolve(result);
            })
            .Catch(ex =>
            {
                returnPromise.Reject(ex);
            });

            return returnPromise;
        }

    }
}
