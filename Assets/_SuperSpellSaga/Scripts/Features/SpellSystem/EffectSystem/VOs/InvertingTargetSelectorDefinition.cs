/*
 * Target-selector asset that returns the static InvertingTargetSelector.Instance rather than
 * constructing a new selector. Every asset of this type therefore forwards selection to that same
 * object.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    [CreateAssetMenu(fileName = "TargetSelector_Invert", menuName = "SuperSpellSaga/Spells/Targets/Inverse Target")]
    public class InvertingTargetSelectorDefinition : ASpellTargetSelectorDefinition
    {
        #region Protected methods

        protected override ISpellTargetSelector CreateTargetSelector()
        {
            return InvertingTargetSelector.Instance;
        }

        #endregion
    }
}
