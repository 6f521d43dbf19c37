/*
 * Bundles emit parameters, a particle count and an origin transform; the constructor sets only the
 * first two, so Origin starts null.
 */
namespace Assets.GameToolBox.UnityUtilities.Particles.Modules
{
    using UnityEngine;

    public class ParticleAttractorParameters
    {
        public ParticleSystem.EmitParams EmitParams;

        public Transform Origin;

        public int Count;

        public ParticleAttractorParameters(ParticleSystem.EmitParams emitParams, int count)
        {
            EmitParams = emitParams;
            Count = count;
        }
    }
}
