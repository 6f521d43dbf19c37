/*
 * Target-selector asset that hands out a RandomPlayerTargetSelector. The base class creates it
 * once per asset on first use and reuses it for every later selection.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    [CreateAssetMenu(fileName = "TargetSelector_Random", menuName = "SuperSpellSaga/Spells/Targets/Random")]
    public class RandomTargetSelectorDefinition : ASpellTargetSelectorDefinition
    {
        #region Protected methods

        protected override ISpellTargetSelector CreateTargetSelector()
        {
            return new RandomPlayerTargetSelector();
        }

        #endregion
    }
}
