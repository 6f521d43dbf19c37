/*
 * Records a hit that carries power rather than damage: power at source and as received, caster,
 * target and a broken-active-spell flag.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.DamageSources;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs
{
    public class NonDamageHitResult
    {
        public ObscuredInt SourcePower { get; set; }
        public ObscuredInt ReceivedPower { get; set; }
        public SuperSpellPlayer Target { get; set; }
        public SuperSpellPlayer Caster { get; set; }
        public bool ActiveSpellBroken { get; set; }
    }
}
