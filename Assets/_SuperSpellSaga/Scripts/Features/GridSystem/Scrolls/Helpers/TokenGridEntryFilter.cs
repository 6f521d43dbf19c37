/*
 * A grid entry filter that accepts only entries whose attachment is a TokenEntryAttachment, and,
 * when a token definition is set, only tokens with that definition.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Collections.Filtering.api;


namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers
{
	public class TokenGridEntryFilter : IFilter<IGridEntry>
	{
		//--------------------------------------------------------------------------
		// API
		//--------------------------------------------------------------------------

		// Properties

		public TokenDefinition AllowedTokenType { get; set; }

		//--------------------------------------------------------------------------
		// Public Methods
		//--------------------------------------------------------------------------

		public TokenGridEntryFilter(TokenDefinition allowedTokenType)
		{
			AllowedTokenType = allowedTokenType;
		}

		public bool Accepts(IGridEntry data)
		{
			var token = data.Attachment as TokenEntryAttachment;
			// A non-token attachment fails the cast and is rejected even when AllowedTokenType is
			// null.
			return token != null && (AllowedTokenType == null || token.Definition == AllowedTokenType);
		}
	}
}
