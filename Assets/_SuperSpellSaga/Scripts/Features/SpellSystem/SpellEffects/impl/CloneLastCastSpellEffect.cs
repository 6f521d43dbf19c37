/*
 * Recasts the most recent spell in the match's cast history that differs from the current one, on
 * behalf of the current caster. Execute walks the history from newest to oldest and builds a new
 * cast from the found entry's card, power and length at the current turn. It wraps that cast in a
 * SpellEntity with the spell's effect sequence and dispatches ActivateSpellSignal. The effect
 * finishes with Success when a spell was recast and with Failure otherwise.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    public class CloneLastCastSpellEffect : ASpellEffect
    {
        private bool cloned;

        public override void Execute(SpellCastVO castVo)
        {
            IMatchCastModel castModel = GlobalContext.GetModel<IMatchCastModel>();

            ISpellEffectResult result = SpellEffectResults.DefaultSpellEffectResult.Failure;

            // Example: with a history of Fireball, Heal, Fireball and Fireball being cast now, the
            // loop skips the newest Fireball and recasts Heal.
            for (int i = castModel.CastHistory.Count - 1; i >= 0; i--)
            {
                SpellCastVO vo = castModel.CastHistory[i];

                // Comparing by spell id keeps the effect from recasting the spell it belongs to;
                // an empty history, or one holding only that spell, leads to Failure.
                if (vo.Spell.Id != castVo.Spell.Id)
                {
                    cloned = true;

                    ObscuredInt turn = GlobalContext.GetModel<IMatchStateModel>().CurrentTurn;
                    // Caster and turn come from the current cast, while card, cast power and spell
                    // length are taken from the historic cast.
                    SpellCastVO spellCastVo = new SpellCastVO(vo.Card, castVo.Caster, turn, 0, vo.CastPower, vo.SpellLength);
                    SpellSequenceDefinition spellSequenceDefinition = GlobalContext.GetService<SpellEffectService>().GetSequence(vo.Spell);
                    SpellEntity spellEntity = new SpellEntity(spellCastVo, spellSequenceDefinition.EffectEntries);
                    spellCastVo.SpellEntity = spellEntity;

                    // The recast is handed off through the signal; FinishExecution follows once
                    // Dispatch returns.
                    GlobalContext.GetSignal<ActivateSpellSignal>().Dispatch(spellCastVo);

                    result = SpellEffectResults.DefaultSpellEffectResult.Success;
                    // Stops at the first match, so only one spell is recast.
                    break;
                }
            }

            FinishExecution(result);
        }

        public override ISpellEffect Clone()
        {
            return new CloneLastCastSpellEffect();
        }
    }
}
