/*
 * Holds the action UserAgreementDialog invokes when the user confirms.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.UserAgreement
{
	public class UserAgreementDialogContext : IDialogContext
	{
		public Action Callback;
	}
}
