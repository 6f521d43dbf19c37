/*
 * Handles a request to befriend a player by tag. It rejects the local player's own tag, or a tag
 * already in the friend list, with a localized popup. Otherwise it sends a backend request and
 * reports success or failure with a popup. Every outcome ends in ShowPopUp, which dispatches a
 * dialog with the friends header and a single Ok button.
 */
using GameUtilities.Communication.Commands.api;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using System;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Common;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.Commands
{
	public class AddFriendCommand : ICommand<string, string>
	{
		public void Execute(string userTag, string friendToken)
		{
			User user = GlobalContext.GetModel<IGameState>().User;

			// The self check runs before the friend-list lookup, so adding your own tag always
			// gives the cannot-add-yourself message.
			if (userTag.Equals(user.PlayerTag))
			{
				ShowPopUp("label_cantAddYourself_addFriend");
				return;
			}

			// Find yields null when no entry matches. Tags are compared by exact, case-sensitive
			// string equality.
			Friend existingFriend = user.Friends.Value.Find((friend) => friend.Tag.Equals(userTag));

			if (existingFriend != null)
			{
				ShowPopUp("label_cantAddTwice_addFriend");
				return;
			}

			// AddedFriend runs on success and Failed on rejection. Neither one changes
			// user.Friends, so this command never updates the local list itself.
			AddFriendBackendRequest.SendRequest(userTag, friendToken, true).
					Then(AddedFriend).
					Catch(Failed).
					Done();
		}

		void ShowPopUp(string messageKey)
		{
			var context = new PopUpDialogContext();
			context.HeaderText = new LocalizedText("label_header_friends");
			context.MessageText = new LocalizedText(messageKey);
			context.AddButton(DefaultPopUpButtonLabels.Ok, null);
			GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
		}
		
		private void AddedFriend(Friend friend)
		{
			ShowPopUp("label_success_addFriend");
		}

		private void Failed(Exception obj)
		{
			ShowPopUp("label_failed_addFriend");
		}
    }
}
