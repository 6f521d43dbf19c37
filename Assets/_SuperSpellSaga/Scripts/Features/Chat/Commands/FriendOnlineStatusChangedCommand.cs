/*
 * Turns a friend's online-status change into a toast. Reports whose new and old status match are
 * ignored, and so are tags not found in the local user's friend list. For a friend who was offline
 * before, a ShowToastSignal is dispatched carrying a localized friend-online text with the
 * friend's name.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Dialogs.Dialogs.Keys;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.Commands
{
	public class FriendOnlineStatusChangedCommand : ICommand<FriendOnlineStatusVo>
	{
		public void Execute(FriendOnlineStatusVo statusVo)
		{
			// ChatModel.SetFriendStatus can report the same old and new status, for a first report
			// that arrives within five seconds of friendConnectTime, so such reports show no
			// toast.
			if (statusVo.status == statusVo.oldStatus)
				return;
			// The friend's display name is needed for the toast text; a tag missing from the
			// user's friend list ends the command with nothing shown.
			var friend = GlobalContext.GetModel<IGameState>().User.GetFriend(statusVo.friendTag);
			if (friend == null)
				return;
			OnStatusChanged(friend, statusVo);
		}

		private void OnStatusChanged(Friend friend, FriendOnlineStatusVo statusVo)
		{
			// Only a friend coming online is told; changes between online statuses are not.
			if (statusVo.oldStatus == EPlayerStatus.OFFLINE)
				ShowToast(new LocalizedText("label_friendOnline_toast", friend.Name));
		}

		private void ShowToast(ILocalizedText text)
		{
			var toast = new ToastVO(text);
			GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toast);
		}
	}
}
