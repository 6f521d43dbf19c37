/*
 * Carries one damage request from a dealer to a target, with an amount and a source.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.DamageSources;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs
{
    public class DealDamageVO
    {
        public SuperSpellPlayer DamageDealer { get; set; }
        public SuperSpellPlayer Target { get; set; }
        public ObscuredInt Damage { get; set; }
        public IDamageSource Source { get; set; }

        /// <summary>
        /// All four values are stored as given; none is checked for null or range.
        /// </summary>
        public static DealDamageVO Create(SuperSpellPlayer damageDealer, SuperSpellPlayer target, ObscuredInt damage, IDamageSource source)
        {
            return new DealDamageVO
            {
                DamageDealer = damageDealer,
                Target = target,
                Damage = damage,
                Source = source
            };
        }

        /// <summary>
        /// The private constructor leaves Create as the only way to build one outside this class,
        /// though every setter stays public.
        /// </summary>
        private DealDamageVO()
        {
        }
    }
}
