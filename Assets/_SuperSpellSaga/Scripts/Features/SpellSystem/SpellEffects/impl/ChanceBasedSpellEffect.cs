/*
 * Runs one of two follow-up effects based on a random roll whose threshold grows with the spell's
 * length. Execute computes the threshold and draws a number from the caster's match randomizer. It
 * then runs the success effect, the optional fail effect, or passes straight to base.Execute when
 * the roll fails and no fail effect exists. Whichever follow-up runs, its finish signal goes to
 * OnFollowupSpellEffectFinished, which ends this effect.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Spell effect which gives a base chance plus an additional chane per element on the bar
    /// </summary>
    public class ChanceBasedSpellEffect : ASpellEffect
    {
        /// <summary>
        /// Base threshold; chancePerElement is added once per unit of castVo.SpellLength.
        /// </summary>
        private readonly ObscuredInt chance;
        private readonly ObscuredInt chancePerElement;
        private readonly ISpellEffect successEffect;
        /// <summary>
        /// Optional; null means a failed roll runs no follow-up.
        /// </summary>
        private readonly ISpellEffect failEffect;

        public ChanceBasedSpellEffect(ObscuredInt chance,
            ObscuredInt chancePerElement,
            ISpellEffect successEffect,
            ISpellEffect failEffect = null)
        {
            this.chance = chance;
            this.chancePerElement = chancePerElement;
            this.successEffect = successEffect;
            this.failEffect = failEffect;
        }

        public override void Execute(SpellCastVO castVo)
        {
            // Multiplication binds first. Example: chance 20, chancePerElement 5 and SpellLength 4
            // give 20 + 5 * 4 - 1 = 39.
            ObscuredInt calculatedChance = (ObscuredInt) (chance + chancePerElement * castVo.SpellLength - 1);

            // The roll comes from the caster's randomizer and succeeds only when it is strictly
            // below the computed threshold.
            if (GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(castVo.Caster).Range(0, 101) < calculatedChance)
            {
                // The listener is attached before Execute so a follow-up that finishes during its
                // own Execute call is still caught.
                successEffect.ExecutionFinishedSignal.AddListenerOnce(OnFollowupSpellEffectFinished);

                successEffect.Execute(castVo);
            }
            else if (failEffect != null)
            {
                failEffect.ExecutionFinishedSignal.AddListenerOnce(OnFollowupSpellEffectFinished);

                failEffect.Execute(castVo);
            }
            else
            {
                base.Execute(castVo);
            }
        }

        private void OnFollowupSpellEffectFinished(ISpellEffectResult result)
        {
            // The follow-up's result is ignored; this effect reports Success whether the success
            // or the fail branch ran.
            FinishExecution(SpellEffectResults.DefaultSpellEffectResult.Success);
        }

        public override ISpellEffect Clone()
        {
            // The clone shares the same success and fail effect instances rather than cloning
            // them.
            return new ChanceBasedSpellEffect(chance, chancePerElement, successEffect, failEffect);
        }
    }
}
