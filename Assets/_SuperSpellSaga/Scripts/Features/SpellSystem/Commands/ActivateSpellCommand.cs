/*
 * Activates a cast spell. It logs an activation event with the spell id for the caster, fires the
 * OnCast trigger on the spell entity with the cast data, and then appends a clone of that data to
 * the cast model's history.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Commands {
    public class ActivateSpellCommand:ICommand<SpellCastVO> {

        private readonly MatchCastModel castModel;

        public ActivateSpellCommand( MatchCastModel castModel ) {
            this.castModel = castModel;
        }

        public void Execute( SpellCastVO data ) {
            GlobalContext.GetService<MatchLogger>().Log(new ActivateSpellEvent((int)data.Spell.Id), data.Caster);
            data.SpellEntity.FireTrigger(ESpellEffectTriggers.OnCast, data, null);
            
            // The clone is taken after the OnCast trigger fires, so it reflects the data as the
            // trigger left it.
            castModel.CastHistory.Add(data.Clone(true));
        }
    }
}
