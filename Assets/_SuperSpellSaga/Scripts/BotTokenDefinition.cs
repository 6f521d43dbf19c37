/*
 * Matches a token definition against a bot rule, where every configured criterion must hold: an
 * explicit type list, a mana type and required meta. A criterion that is left empty or null
 * imposes nothing, while a null token never matches.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;

[CreateAssetMenu(fileName = "BotToken_", menuName = "SuperSpellSaga/Bots/Bot Token")]
public class BotTokenDefinition : ScriptableObject
{
	[SerializeField]
	private List<EEffectMetaInformation> implicitTokenMetaInformation;
	[SerializeField]
	public ManaDefinition ImplicitTokenManaType;
	public TokenDefinition[] ExplicitTokenTypes;

	public bool Matches(TokenDefinition tokenDefinition)
	{
		if (tokenDefinition != null)
		{
			if (this.ExplicitTokenTypes != null && this.ExplicitTokenTypes.Length > 0)
			{
				var matchesExplicitTokenType = false;

				foreach (var tokenType in this.ExplicitTokenTypes)
				{
					if (tokenType.Id == tokenDefinition.Id)
					{
						matchesExplicitTokenType = true;
					}
				}

				if (!matchesExplicitTokenType)
				{
					return false;
				}
			}

			if (this.ImplicitTokenManaType != null && tokenDefinition.ManaType.Id != this.ImplicitTokenManaType.Id)
			{
				return false;
			}

			// The list is read without a null check, so an empty list, not a null one, is what
			// turns the meta requirement off.
			if (this.implicitTokenMetaInformation.Count > 0 && !tokenDefinition.HasMeta(this.implicitTokenMetaInformation))
			{
				return false;
			}

			return true;
		}
		return false;
	}
}
