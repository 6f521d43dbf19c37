/*
 * Replaces the local player id with one typed by the tester, then offers to quit the app. Execute
 * reads keyboard input and logs out of Facebook immediately. It logs out of game services
 * asynchronously behind an activity indicator, and two flags record which logouts happened.
 * ShowSuccess saves the new id through SavePlayerIdSignal and shows a dialog whose Ok button
 * quits. ShowFailure shows the error with an Ok button that has no action.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Assertitions;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Native;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Facebook;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
	public class UserImportCheat : ICheat
	{
		private string playerId;
		private bool fbLoggedIn = false;
		private bool gcLoggedIn = false;

		public string Name => "Import User";

		public void Execute()
		{
			GlobalContext.GetService<InputService>().GetKeyboardInput((success, input) =>
			{
				playerId = input;
				// Cancelled or empty input stops here, before any logout or id change.
				if (!success || string.IsNullOrEmpty(playerId))
					return;

				if (GlobalContext.GetService<FacebookService>().IsLoggedIn)
				{
					fbLoggedIn = true;
					GlobalContext.GetService<FacebookService>().Logout();
				}

				if (GlobalContext.GetService<IGameServices>().IsLoggedIn)
				{
					gcLoggedIn = true;
					GlobalContext.GetService<ActivityIndicatorService>().StartIndicator(this);
					// The id is saved only after this logout succeeds; on failure it stays
					// unchanged and the error is shown instead.
					GlobalContext.GetService<IGameServices>().LogoutOfGameServices().Then(() =>
					{
						GlobalContext.GetService<ActivityIndicatorService>().StopIndicator(this);
						ShowSuccess();
					}).Catch(ex =>
					{
						GlobalContext.GetService<ActivityIndicatorService>().StopIndicator(this);
						ShowFailure("Failed to log out of GC/GPG:\n" + ex.Message);
					});
				}
				else
				{
					// With no game-services session, the id is saved straight away.
					ShowSuccess();
				}
			});
		}
		
		private void ShowSuccess()
		{
			// Saved before the dialog opens, so the new id is stored even if the quit button is
			// never pressed.
			GlobalContext.GetSignal<SavePlayerIdSignal>().Dispatch(new PlayerId(playerId));
			string message = $"User ID is now set to:\n" +
			                 $"'{playerId}'.";
			if (fbLoggedIn || gcLoggedIn)
			{
				// Names whichever services were logged out: fbLoggedIn alone gives "Facebook.",
				// and both flags give "Facebook and GC/GPG.".
				message += $"\nAs precaution, you were logged out of " +
				           $"{((fbLoggedIn && gcLoggedIn) ? "Facebook and GC/GPG." : fbLoggedIn ? "Facebook." : "GC/GPG.")}";
			}
			message += $"\n\nThe application will now quit.\n" +
			           $"<color=\"red\">Note: You must not connect to FB or GC/GPG with the user loaded!</color>";
			PopUpDialogContext context = new PopUpDialogContext
			{
				AllowBackButton = false,
				Buttons = { new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok, Quit) },
				CloseAutomatically = true,
				HeaderText = new FixedLocalizedText("Success!"),
				MessageText = new FixedLocalizedText(message)
			};
			GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
		}

		private void ShowFailure(string error)
		{
			PopUpDialogContext context = new PopUpDialogContext
			{
				AllowBackButton = false,
				Buttons = { new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok, null) },
				CloseAutomatically = true,
				HeaderText = new FixedLocalizedText("Error!"),
				MessageText = new FixedLocalizedText(error)
			};
			GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
		}

		private void Quit()
		{
			Application.Quit();
		}
	}
}
