/*
 * Posts the user's Apple, Google and Facebook ids as a string triple, in that order, as valueOne,
 * valueTwo and valueThree. Reordering the assignments changes which id lands in which slot. The
 * promise comes straight from the base request, failures go to LogExceptionHandler, and
 * withIndicator defaults to true.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class UpdateUserAccountBackendRequest : ASuperSpellBackendRequest<UpdateUserAccountBackendRequest>
    {
        public const string PATH = "user/updateaccount";
        
        public override string Path => PATH;
        
        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise SendRequest(UserAccount userAccount, bool withIndicator = true)
        {
            BackendGenericTriple<string, string, string> request = new()
            {
                valueOne = userAccount.AppleId,
                valueTwo = userAccount.GoogleId,
                valueThree = userAccount.FacebookId
            };
            return SendRequest(request, withIndicator, LogExceptionHandler);
        }
    }
}
