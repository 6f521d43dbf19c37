/*
 * Posts a hero skin choice as a pair of the skin's hero id and the skin's own id. SendRequest
 * returns the base request's promise directly and applies no user update. Failures use the default
 * exception handler.
 */
using System.Diagnostics.CodeAnalysis;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class SetHeroSkinRequest : ASuperSpellBackendRequest<SetHeroSkinRequest>
    {
        public const string PATH = "hero/setskin";

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        [SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
        public static IPromise SendRequest(HeroSkin skin, bool withIndicator)
        {
            BackendGenericPair<string, int> skinInfo = new()
            {
                valueOne = skin.Hero.Id,
                valueTwo = skin.Id
            };

            // No response body is read here, unlike the requests that return a user.
            return SendRequest(skinInfo, withIndicator, DefaultExceptionHandler);
        }
    }
}
