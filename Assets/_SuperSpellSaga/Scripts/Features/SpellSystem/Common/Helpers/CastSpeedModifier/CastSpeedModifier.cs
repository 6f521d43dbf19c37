/*
 * Adds a fixed amount to a cast-speed value whatever the player or spell; with a modifier of -3, a
 * value of 10 becomes 7.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.CastSpeedModifier
{
    public class CastSpeedModifier : IPlayerModifier<ObscuredInt>{
        private readonly ObscuredInt modifier;

        public CastSpeedModifier(ObscuredInt modifier) {
            this.modifier = modifier;
        }

        public ObscuredInt Modify(SuperSpellPlayer player, SpellDefinition spell, ObscuredInt value) => value + modifier;
    }
}
