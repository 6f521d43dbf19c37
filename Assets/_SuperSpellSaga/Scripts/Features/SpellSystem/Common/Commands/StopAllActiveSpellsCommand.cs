/*
 * Ends every active spell: it copies the model's active spells into a pooled list, deactivates
 * each with the time-out trigger, clears that caster's active-effect slot, then returns the list
 * to the pool.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Commands.api;
using Assets.GameToolBox.GameUtilities.Pooling.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class StopAllActiveSpellsCommand : ICommand
    {
        private readonly ActiveSpellEffectModel activeSpellEffectModel;

        public StopAllActiveSpellsCommand(ActiveSpellEffectModel activeSpellEffectModel) {
            this.activeSpellEffectModel = activeSpellEffectModel;
        }

        public void Execute()
        {
            // The loop runs over this copy, not over the model's own collection, because the loop
            // body clears entries in the model.
            List<ActiveSpell> activeSpells = ListPool<ActiveSpell>.Get();
            activeSpells.AddRange(activeSpellEffectModel.GetActiveSpellEffects());

            foreach (ActiveSpell activeSpell in activeSpells) {
                activeSpell.Deactivate(ESpellEffectTriggers.OnTimeOut, null);
                activeSpellEffectModel.SetActiveEffect(activeSpell.SpellData.Caster, null);
            }

            ListPool<ActiveSpell>.Pool(activeSpells);
        }
    }
}
