/*
 * Heals every target of a cast through a fresh HealEffectComponent. The heal amount is asked of
 * the power provider for each target, and the effect finishes with success if any target's heal
 * component call returned true, otherwise with failure.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.PowerProviders;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl
{
    /// <summary>
    /// Heals each target by the power the provider gives for it. Succeeds when at least one
    /// target's hitpoints changed.
    /// </summary>
    public class HealSpellEffect : ASpellEffect
    {
        private readonly IPowerProvider powerProvider;

        public HealSpellEffect(IPowerProvider powerProvider)
        {
            this.powerProvider = powerProvider;
        }

        public override void Execute(SpellCastVO castVo)
        {
            HealEffectComponent healComponent = new HealEffectComponent();
            // Set by any one target, so a cast where only one of several targets could be healed
            // still counts as a success.
            bool healed = false;
            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                if (healComponent.Execute(target.Player, powerProvider.GetPower(target), castVo))
                {
                    healed = true;
                }
            }

            FinishExecution(healed ? DefaultSpellEffectResult.Success : DefaultSpellEffectResult.Failure);
        }

        public override ISpellEffect Clone()
        {
            // The clone shares the same power provider instance rather than a copy.
            return new HealSpellEffect(powerProvider);
        }
    }
}
