using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Does nothing and finishes at once with success.
    /// </summary>
    public class EmptySpellEffect : ASpellEffect
    {
        public override ISpellEffect Clone()
        {
            return new EmptySpellEffect();
        }
    }
}
