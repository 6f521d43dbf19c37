/*
 * Target-selector asset that hands out an ExistingTargetsTargetSelector. The base class creates it
 * once per asset on first use and reuses it for every later selection.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    [CreateAssetMenu(fileName = "TargetSelector_ExistingTargets", menuName = "SuperSpellSaga/Spells/Targets/Existing targets")]
    public class ExistingTargetsTargetSelectorDefinition : ASpellTargetSelectorDefinition
    {
        #region Protected methods

        protected override ISpellTargetSelector CreateTargetSelector()
        {
            return new ExistingTargetsTargetSelector();
        }

        #endregion
    }
}
