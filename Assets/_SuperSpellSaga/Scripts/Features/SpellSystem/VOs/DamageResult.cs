/*
 * Holds the outcome of one damage hit: source, applied and received amounts, both players, the
 * source and a broken-active-spell flag. The anti-cheat library keeps ObscuredInt values masked in
 * memory.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.DamageSources;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs
{
    public class DamageResult
    {
        public ObscuredInt SourceDamage { get; set; }
        public ObscuredInt AppliedDamage { get; set; }
        public ObscuredInt ReceivedDamage { get; set; }
        public SuperSpellPlayer Target { get; set; }
        public SuperSpellPlayer DamageDealer { get; set; }
        public bool ActiveSpellBroken { get; set; }
        public IDamageSource Source { get; set; }
    }
}
