/*
 * Describes damage coming from a spell card. Whether it can be blocked is fixed at construction,
 * while cancelling the active spell is always allowed. The Spell property keeps the card so that
 * readers, such as the category check in MatchDamageModel, can reach its definition.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.DamageSources
{
	/// <summary>
	/// Represents the damage of a spellcast.
	/// </summary>
	public class SpellDamageSource : IDamageSource
	{
		private readonly bool isBlockable;

		public EDamageSourceTypes SourceType 
		{
			get { return EDamageSourceTypes.Spell; }
		}

		public bool CanCancelActiveSpell
		{
			get { return true; }
		}

		public ISpellCard Spell { get; set; }

		/// <summary>
		/// isBlockable defaults to false here, while DamageEffectComponent passes true unless told
		/// otherwise.
		/// </summary>
		public SpellDamageSource(ISpellCard spell, bool isBlockable = false)
		{
			Spell = spell;
			this.isBlockable = isBlockable;
		}
		
		public bool IsBlockable
		{
			get { return isBlockable; }
		}
	}
}
