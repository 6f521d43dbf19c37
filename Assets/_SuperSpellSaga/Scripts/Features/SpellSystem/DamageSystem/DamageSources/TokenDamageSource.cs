using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.DamageSources
{
	/// <summary>
	/// Represents damage dealt by a token. Like every source that is not a spell cast, it is never
	/// blockable and never cancels an active spell.
	/// </summary>
	public class TokenDamageSource : IDamageSource
	{
		public EDamageSourceTypes SourceType
		{
			get { return EDamageSourceTypes.Token; }
		}

		public bool IsBlockable
		{
			get { return false; }
		}

		public bool CanCancelActiveSpell
		{
			get { return false; }
		}

		public TokenDefinition Token { get; private set; }

		public TokenDamageSource(TokenDefinition token)
		{
			Token = token;
		}
	}
}
