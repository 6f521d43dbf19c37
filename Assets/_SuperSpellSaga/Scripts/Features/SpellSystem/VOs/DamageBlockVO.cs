namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs
{
    /// <summary>
    /// Damage that met a shield: the damage as dealt, how much it was before the shield and how
    /// much the shield took.
    /// </summary>
    public class DamageBlockVO
    {
        public DealDamageVO DamageVo { get; private set; }
        public int OriginalDamage { get; private set; }
        public int BlockedDamage { get; private set; }

        public bool IsBlockedCompletely
        {
            get { return BlockedDamage >= OriginalDamage; }
        }

        public DamageBlockVO(DealDamageVO damageVo, int originalDamage, int blockedDamage)
        {
            DamageVo = damageVo;
            OriginalDamage = originalDamage;
            BlockedDamage = blockedDamage;
        }
    }
}
