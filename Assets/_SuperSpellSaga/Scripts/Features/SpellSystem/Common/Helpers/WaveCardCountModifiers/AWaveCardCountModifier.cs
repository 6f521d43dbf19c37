/*
 * Abstract base for wave card count modifiers, where subclasses map a player, a spell and a
 * current count to a new count.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.WaveCardCountModifiers
{
    public abstract class AWaveCardCountModifier : IPlayerModifier<ObscuredInt>
    {
        public abstract ObscuredInt Modify(SuperSpellPlayer player, SpellDefinition spell, ObscuredInt value);
    }
}
