/*
 * Adds a ParticleSystem extension that finds a component of the requested module type on the same
 * GameObject, optionally adding one if absent.
 */
namespace Assets.GameToolBox.UnityUtilities.Particles
{
    using Modules;
    using UnityEngine;

    public static class ParticleSystemExtensions
    {
        public static T GetModule<T>(
            this ParticleSystem particleSystem,
            bool forceCreation)
            where T : ParticleSystemModule
        {
            if (particleSystem != null)
            {
                var module = particleSystem.GetComponent<T>();

                // A missing module stays null unless forceCreation is true; a null system returns
                // null.
                if (module == null && forceCreation)
                {
                    module = particleSystem.gameObject.AddComponent<T>();
                }

                return module;
            }

            return null;
        }
    }
}
