/*
 * Produces the response object for a request carrying a string pair by returning a new
 * BackendRewardResult with no fields set, the same for every input.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using SuperSpellSaga.Network.DevTest;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class CollectMapRewardResponseCreator : AResponseCreator<BackendGenericPair<string, string>>
    {
        public override object CreateResponse(BackendGenericPair<string, string> request)
        {

            var result = new BackendRewardResult();

            return result;
        }

    }
}
