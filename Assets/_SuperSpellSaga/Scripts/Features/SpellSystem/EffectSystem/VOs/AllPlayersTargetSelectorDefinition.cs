/*
 * Target-selector asset that hands out an AllPlayersTargetSelector. The base class creates that
 * selector once per asset on first use and routes all target selection through it.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    [CreateAssetMenu(fileName = "TargetSelector_AllPlayers", menuName = "SuperSpellSaga/Spells/Targets/All Players")]
    public class AllPlayersTargetSelectorDefinition : ASpellTargetSelectorDefinition
    {
        #region Protected methods

        protected override ISpellTargetSelector CreateTargetSelector()
        {
            return new AllPlayersTargetSelector();
        }

        #endregion
    }
}
