using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.DamageSources
{
    /// <summary>
    /// Contains information about a damage source. Damage sources, for example, 
    /// tokens and spells can deal damage.
    /// </summary>
	public interface IDamageSource
    {
        /// <summary>
        /// The member Cheat lets damage from a cheat be told apart from damage by spells and
        /// tokens.
        /// </summary>
        EDamageSourceTypes SourceType { get; }
        bool IsBlockable { get; }
        bool CanCancelActiveSpell { get; }
    }
}
