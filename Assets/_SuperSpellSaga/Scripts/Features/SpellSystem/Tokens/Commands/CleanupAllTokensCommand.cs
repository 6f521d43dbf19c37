/*
 * Detaches each token's effect with a true argument and skips tokens whose TokenEffect is null.
 * The model's Tokens collection itself is not altered here.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Models;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Commands
{
	public class CleanupAllTokensCommand: ICommand
	{
		private readonly TokenModel tokenModel;

		public CleanupAllTokensCommand(TokenModel tokenModel)
		{
			this.tokenModel = tokenModel;
		}
		
		public void Execute()
		{
			foreach (var token in tokenModel.Tokens)
			{
				if (token.TokenEffect != null)
				{
					token.TokenEffect.Detach(true);
				}
			}
		}
	}
}
