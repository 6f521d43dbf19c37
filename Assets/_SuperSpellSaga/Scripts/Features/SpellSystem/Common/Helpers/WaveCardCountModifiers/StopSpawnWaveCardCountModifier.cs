/*
 * Returns zero for every player, spell and incoming value, so any count passed through it becomes
 * 0.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.WaveCardCountModifiers
{
    public class StopSpawnWaveCardCountModifier : AWaveCardCountModifier
    {
        public override ObscuredInt Modify(SuperSpellPlayer player, SpellDefinition spell, ObscuredInt value) => 0;
    }
}
