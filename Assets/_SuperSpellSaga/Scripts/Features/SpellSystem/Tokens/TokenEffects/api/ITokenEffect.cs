using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers;
using UnityUtilities.Communication.Signals.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api
{
	/// <summary>
	/// Interface for token effects. Use class delcaration, because this must be accessed.
	/// via the DI container.
	/// </summary>
	public interface ITokenEffect
	{
		/// <summary>
		/// Attaches to a token. Its lifetime is associated with the token.
		/// </summary>
		/// <param name="token">The entry this effect should be attached to.</param>
		/// <see cref="TokenEntryAttachment"/>
		void AttachTo( TokenEntryAttachment entry );

		/// <summary>
		/// Detaches from a token.
		/// </summary>
		/// <param name="isCleanup">Defines, whether the detach is caused by cleanup.</param>
		void Detach( bool isCleanup = false );
		
		/// <summary>
		/// Passes on the lifecycle events of the token this effect is attached to.
		/// </summary>
		ISignal<ETokenEvents> OnEventOccured { get; }
	}
}
