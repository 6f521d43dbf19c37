/*
 * Hash extractor whose Extract always returns 0, with no state or setup.
 */
using Assets.GameToolBox.GameUtilities.Encrypting.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Encrypting
{
    public class AsgardExtractor : IHashExtractor
    {
        public AsgardExtractor()
        {
        }

        public int Extract()
        {
            return 0;
        }
    }
}
