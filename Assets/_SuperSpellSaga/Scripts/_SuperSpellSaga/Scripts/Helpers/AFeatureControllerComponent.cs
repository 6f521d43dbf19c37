/*
 * Base for components that, on Awake, ask the subclass whether a feature is enabled. If it is,
 * EnableFeature runs; if not, the GameObject is destroyed or deactivated, as chosen in the
 * inspector.
 */
using UnityEngine;

namespace _SuperSpellSaga.Scripts.Helpers
{
    public abstract class AFeatureControllerComponent : MonoBehaviour
    {
        public enum EActions
        {
            Destroy,
            Disable
        }

        [SerializeField]
        private EActions action;

        protected abstract bool IsFeatureEnabled();

        private void Awake()
        {
            if (IsFeatureEnabled())
            {
                EnableFeature();
            }
            else
            {
                DisableFeature(action);
            }
        }

        protected virtual void EnableFeature()
        {
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, while SetActive(false) keeps the object so
        /// it can be reactivated.
        /// </summary>
        protected virtual void DisableFeature(EActions action)
        {
            switch (action)
            {
                case EActions.Destroy:
                    Destroy(gameObject);
                    break;
                case EActions.Disable:
                    gameObject.SetActive(false);
                    break;
            }
        }
    }
}
