/*
 * Describes damage from the cheat source: it reports the Cheat type, can never be blocked and
 * never cancels the target's active spell.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.DamageSources
{
	public class CheatDamageSource : IDamageSource
	{
		public EDamageSourceTypes SourceType
		{
			get { return EDamageSourceTypes.Cheat; }
		}

		public bool IsBlockable
		{
			get { return false; }
		}

		public bool CanCancelActiveSpell
		{
			get { return false; }
		}
	}
}
