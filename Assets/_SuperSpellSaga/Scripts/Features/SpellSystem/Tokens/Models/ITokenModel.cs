using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Models
{
	/// <summary>
	/// Model for managing player tokens.
	/// </summary>
	public interface ITokenModel : IModel
	{
		/// <summary>
		/// Gets a value indicating whether to update tokens.
		/// </summary>
		ObscuredBool UpdateTokens { get; }

		/// <summary>
		/// Gets the token count.
		/// </summary>
		ObscuredInt TokenCount { get; }

		/// <summary>
		/// Gets all active tokens.
		/// </summary>
		IEnumerable<TokenEntryAttachment> Tokens { get; }
	}
}
