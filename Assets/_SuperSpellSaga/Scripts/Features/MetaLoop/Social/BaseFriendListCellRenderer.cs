/*
 * Renders one friend-list row: it shows the friend's name and activity text, tracks whether the
 * friend is offering a friendly fight, and turns row, challenge, accept and profile clicks into
 * calls on the Delegate. Button listeners and the global online-status signal listener are added
 * in InitializeWidget and removed in DestroyWidget. Name and score subscriptions follow the bound
 * entry through OnDataApplied and OnDataReleased. Name, score and status changes all call
 * UpdateData. OnDataUpdated refreshes FriendStatus and IsChallenger through UpdateActivity before
 * applying selection, so overrides that call the base first read current values.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using Assets.Source.Prefabed;
using GameUtilities.Communication;
using Registries = GameUtilities.Communication.Registries;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
	public class BaseFriendListCellRenderer : DynamicCellRenderer<FriendListEntryVO>
	{
		/// <summary>
		/// Receives the row's user actions; the selection calls pass the whole entry, the others
		/// only its Friend.
		/// </summary>
		public interface IDelegate
		{
			void OnSelect(FriendListEntryVO renderer);
			void OnDeselect(FriendListEntryVO renderer);
			void OnChallenge(Friend friend);
			void OnShowProfile(Friend friend);
			void OnRemoveFriend(Friend friend);
		}

		/// <summary>
		/// Localization key for the name label; UpdateActivity passes the friend's name as its
		/// argument.
		/// </summary>
		protected static readonly string FriendNameKey = "label_friendInfo_name";

		[PrefabLink]
		[SerializeField]
		protected BaseButton challengeButton;

		[PrefabLink]
		[SerializeField]
		protected BaseButton profileButton;

		[PrefabLink]
		[SerializeField]
		protected BaseButton acceptChallengeButton;

		[SerializeField]
		protected LocalizedTextComponent friendNameTxt;

		[SerializeField]
		protected LocalizedTextComponent friendActionTxt;

		/// <summary>
		/// Shown while the row is selected. OnClicked reads its active state to choose between
		/// select and deselect, so a row without it can't be selected.
		/// </summary>
		[SerializeField]
		protected GameObject interactionOverlay;

		[SerializeField]
		private Button friendButton;

		public IDelegate Delegate { get; set; }

		/// <summary>
		/// True when the friend is looking for a friendly fight aimed at the local player or at no
		/// one; set in UpdateActivity.
		/// </summary>
		protected bool IsChallenger { get; private set; }

		protected FriendOnlineStatusVo FriendStatus { get; private set; }

		protected bool IsLocalPlayer
		{
			get
			{
				return data.Friend.IsLocalPlayer;
			}
		}

		protected override void InitializeWidget()
		{
			UnityEvent obj;
			UnityAction action;
			base.InitializeWidget();
			if (challengeButton != null)
			{
				challengeButton.Initialize();
				challengeButton.AddListener(OnChallengeClicked);
			}
			if (friendButton != null)
			{
				obj = friendButton.onClick;
				action = OnClicked;
				obj.AddListener(action);
			}
			if (profileButton != null)
			{
				profileButton.AddListener(OnProfileClicked);
			}
			if (acceptChallengeButton != null)
			{
				acceptChallengeButton.AddListener(OnChallengeClicked);
			}
			Registries.impl.GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>().AddListener(OnFriendOnlineStatusChanged);
		}

		protected override void DestroyWidget()
		{
			UnityEvent obj;
			UnityAction action;
			base.DestroyWidget();
			if (challengeButton != null)
			{
				challengeButton.RemoveListener(OnChallengeClicked);
			}
			if (friendButton != null)
			{
				obj = friendButton.onClick;
				action = OnClicked;
				obj.RemoveListener(action);
			}
			if (profileButton != null)
			{
				profileButton.RemoveListener(OnProfileClicked);
			}
			if (acceptChallengeButton != null)
			{
				acceptChallengeButton.RemoveListener(OnChallengeClicked);
			}
			Registries.impl.GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>().RemoveListener(OnFriendOnlineStatusChanged);
		}

		protected override void OnDataUpdated()
		{
			base.OnDataUpdated();
			UpdateActivity();
			SetSelected(data.IsSelected);
		}

		protected override void OnDataApplied()
		{
			base.OnDataApplied();
			PlayerScore score = data.Friend.Score;
			score.Name.Subscribe(OnNameChanged);
			score.Score.Subscribe(OnScoreChanged);
			UpdateActivity();
		}

		/// <summary>
		/// Unsubscribes from the entry passed in, which is the one being released, so the handlers
		/// that OnDataApplied added for that same entry are removed.
		/// </summary>
		protected override void OnDataReleased(FriendListEntryVO data)
		{
			base.OnDataReleased(data);
			PlayerScore score = data.Friend.Score;
			score.Name.Unsubscribe(OnNameChanged);
			score.Score.Unsubscribe(OnScoreChanged);
		}

		public virtual void SetSelected(bool isSelected)
		{
			if (interactionOverlay != null)
			{
				interactionOverlay.SetActive(isSelected);
			}
		}

		protected virtual void OnScoreChanged(int oldValue, int newValue)
		{
			UpdateData();
		}

		protected virtual void OnNameChanged(string prevName, string newName)
		{
			UpdateData();
		}

		/// <summary>
		/// The signal is global, so every row hears every status change. Only a row bound to an
		/// entry whose friend tag matches refreshes, and a row with no data ignores it.
		/// </summary>
		private void OnFriendOnlineStatusChanged(FriendOnlineStatusVo onlineStatusVo)
		{
			if (data != null && onlineStatusVo.friendTag.Equals(data.Friend.Tag))
			{
				UpdateData();
			}
		}

		private void UpdateActivity()
		{
			// Reads the status from the chat model by tag rather than from the signal, so every
			// caller gets the current value.
			FriendStatus = Registries.impl.GlobalContext.GetModel<Chat.Models.IChatModel>().GetOnlineStatus(data.Friend.Tag);
			if (friendNameTxt != null)
			{
				friendNameTxt.SetText(new LocalizedText(FriendNameKey, data.Friend.Name));
			}
			if (friendActionTxt != null)
			{
				friendActionTxt.SetText(Registries.impl.GlobalContext.GetService<Chat.Services.FriendService>().GetActivityText(FriendStatus, IsLocalPlayer));
			}
			string tag = Registries.impl.GlobalContext.GetModel<LocalPlayer.Models.IGameState>().User.FriendObject.Tag;
			// Example: status LOOKING_FOR_FRIENDLYFIGHT with an empty statusMessage gives true, an
			// open offer. The same status with another player's tag gives false. Any other status
			// gives false whatever the message.
			IsChallenger = FriendStatus.status == Chat.Enums.EPlayerStatus.LOOKING_FOR_FRIENDLYFIGHT && (FriendStatus.statusMessage == tag || string.IsNullOrEmpty(FriendStatus.statusMessage));
		}

		/// <summary>
		/// Select, challenge, profile and deselect all call Delegate without a check, so it must be
		/// set before the row receives clicks.
		/// </summary>
		private void Select()
		{
			Delegate.OnSelect(data);
		}

		private void OnChallengeClicked()
		{
			Delegate.OnChallenge(data.Friend);
		}

		private void OnProfileClicked()
		{
			Delegate.OnShowProfile(data.Friend);
		}

		/// <summary>
		/// Notifies only when the entry is already marked selected, so deselecting an unselected
		/// entry does nothing.
		/// </summary>
		private void Deselect()
		{
			if (data.IsSelected)
			{
				Delegate.OnDeselect(data);
			}
		}

		/// <summary>
		/// Toggles by the overlay's current visibility, which SetSelected mirrors from
		/// data.IsSelected. The local player's row and rows without an overlay ignore clicks. The
		/// overlay itself is not changed here; it changes only when a later SetSelected runs.
		/// </summary>
		protected virtual void OnClicked()
		{
			if (!(interactionOverlay == null) && !data.Friend.IsLocalPlayer)
			{
				if (interactionOverlay.activeSelf)
				{
					Deselect();
				}
				else
				{
					Select();
				}
			}
		}
	}
}
