/*
 * Target-selector asset that hands out an OpponentTargetSelector. The base class creates it once
 * per asset on first use and reuses it for every later selection.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    [CreateAssetMenu(fileName = "TargetSelector_Opponent", menuName = "SuperSpellSaga/Spells/Targets/Opponent")]
    public class OpponentTargetSelectorDefinition : ASpellTargetSelectorDefinition
    {
        #region Protected methods

        protected override ISpellTargetSelector CreateTargetSelector()
        {
            return new OpponentTargetSelector();
        }

        #endregion
    }
}
