/*
 * Shows or hides a particle effect through ICharacterEffect by toggling the ParticleSystemRenderer
 * on the same GameObject. Only rendering changes here, the ParticleSystem itself is not touched,
 * and a missing renderer is ignored.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Components
{
    public class ParticleSystemCharacterEffect : MonoBehaviour, ICharacterEffect
    {
        public void SetEnabled(bool enabled)
        {
            ParticleSystemRenderer particleSystemRenderer = GetComponent<ParticleSystemRenderer>();
            if (particleSystemRenderer)
            {
                particleSystemRenderer.enabled = enabled;
            }
        }
    }
}
