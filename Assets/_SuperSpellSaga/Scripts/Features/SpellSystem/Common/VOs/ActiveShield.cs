/*
 * Pairs a target player with a function that computes shield power. GetShieldPower calls that
 * function on every request, so the value reflects the player's current state rather than a number
 * stored when the shield was created.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs
{
    public class ActiveShield
    {
        public SuperSpellPlayer Target { get; private set; }
        
        private readonly Func<SuperSpellPlayer, int> shieldPowerGetter;

        public ActiveShield(SuperSpellPlayer target, Func<SuperSpellPlayer, int> shieldPowerGetter)
        {
            Target = target;
            this.shieldPowerGetter = shieldPowerGetter;
        }

        public int GetShieldPower()
        {
            return shieldPowerGetter.Invoke(Target);
        }
    }
}
