/*
 * Always reports its feature as disabled, so Awake destroys or deactivates the GameObject
 * according to the configured action.
 */
using UnityEngine;

namespace _SuperSpellSaga.Scripts.Helpers
{
    public class DevelopmentFeatureController : AFeatureControllerComponent
    {
        [SerializeField]
        private bool showInEditor;

        protected override bool IsFeatureEnabled()
        {
            return false;
        }
    }
}
