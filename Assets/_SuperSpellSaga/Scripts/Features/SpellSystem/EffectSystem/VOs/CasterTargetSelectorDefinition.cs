/*
 * Target-selector asset that hands out a CasterTargetSelector. The base class creates it once per
 * asset on first use and reuses it for every later selection.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    [CreateAssetMenu(fileName = "TargetSelector_Caster", menuName = "SuperSpellSaga/Spells/Targets/Caster")]
    public class CasterTargetSelectorDefinition : ASpellTargetSelectorDefinition
    {
        #region Protected methods

        protected override ISpellTargetSelector CreateTargetSelector()
        {
            return new CasterTargetSelector();
        }

        #endregion
    }
}
