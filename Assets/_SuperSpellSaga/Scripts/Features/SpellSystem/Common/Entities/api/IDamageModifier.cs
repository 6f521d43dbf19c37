using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Entities.api
{
    /// <summary>
    /// Modifies damage.
    /// </summary>
    public interface IDamageModifier
    {
        /// <summary>
        /// Modifies the specified damage value object.
        /// </summary>
        /// <param name="damageVo">The damage vo.</param>
        void ModifyDamage( DealDamageVO damageVo );
    }
}
