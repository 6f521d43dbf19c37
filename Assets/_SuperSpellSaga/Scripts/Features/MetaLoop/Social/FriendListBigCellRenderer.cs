/*
 * Larger friend row that adds a remove button, a score label and three styled looks. After the
 * base refresh has updated FriendStatus and IsChallenger, OnDataUpdated hides every state display
 * and picks one by its Status string. It copies that state's material and colour onto the name and
 * action labels and activates it, then sets the challenge and accept buttons and the score.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.UISystem.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
	public sealed class FriendListBigCellRenderer : BaseFriendListCellRenderer
	{
		[Serializable]
		public class StateDisplay
		{
			[Tooltip("OFFLINE, ONLINE, CHALLENGE")]
			public string Status;

			public GameObject StatusIndicator;

			public GameObject Background;

			public TMP_MaterialColor NameText;

			public TMP_MaterialColor ActionText;

			public void SetActive(bool state)
			{
				StatusIndicator.SetActive(state);
				Background.SetActive(state);
			}
		}

		[SerializeField]
		private LocalizedTextComponent friendProgressStagePointsTxt;

		[SerializeField]
		private BaseButton removeButton;

		[SerializeField]
		private List<StateDisplay> states;

		protected override void InitializeWidget()
		{
			base.InitializeWidget();
			removeButton.AddListener(OnRemoveFriend);
		}

		protected override void DestroyWidget()
		{
			base.DestroyWidget();
			removeButton.RemoveListener(OnRemoveFriend);
		}

		protected override void OnDataUpdated()
		{
			base.OnDataUpdated();
			bool isLocalPlayer = data.Friend.IsLocalPlayer;
			// Hiding all displays first leaves only the chosen one active, even if the status
			// changed since the last refresh.
			foreach (StateDisplay state in states)
			{
				state.SetActive(false);
			}
			// An offline friend other than the local player gets OFFLINE. The local player, or an
			// online friend not offering a fight, gets ONLINE. Only an online, non-local
			// challenger gets CHALLENGE, and the local player is never shown offline.
			if (!isLocalPlayer && FriendStatus.status == Chat.Enums.EPlayerStatus.OFFLINE)
			{
				StateDisplay offlineDisplay = states.Find((StateDisplay x) => x.Status == "OFFLINE");
				friendNameTxt.TextComponent.material = offlineDisplay.NameText.TextMaterial;
				friendNameTxt.TextComponent.color = offlineDisplay.NameText.TextColor;
				friendActionTxt.TextComponent.material = offlineDisplay.ActionText.TextMaterial;
				friendActionTxt.TextComponent.color = offlineDisplay.ActionText.TextColor;
				offlineDisplay.SetActive(true);
			}
			else if (isLocalPlayer || !IsChallenger)
			{
				StateDisplay onlineDisplay = states.Find((StateDisplay x) => x.Status == "ONLINE");
				friendNameTxt.TextComponent.material = onlineDisplay.NameText.TextMaterial;
				friendNameTxt.TextComponent.color = onlineDisplay.NameText.TextColor;
				friendActionTxt.TextComponent.material = onlineDisplay.ActionText.TextMaterial;
				friendActionTxt.TextComponent.color = onlineDisplay.ActionText.TextColor;
				onlineDisplay.SetActive(true);
			}
			else
			{
				StateDisplay challengeDisplay = states.Find((StateDisplay x) => x.Status == "CHALLENGE");
				friendNameTxt.TextComponent.material = challengeDisplay.NameText.TextMaterial;
				friendNameTxt.TextComponent.color = challengeDisplay.NameText.TextColor;
				friendActionTxt.TextComponent.material = challengeDisplay.ActionText.TextMaterial;
				friendActionTxt.TextComponent.color = challengeDisplay.ActionText.TextColor;
				challengeDisplay.SetActive(true);
			}
			// Challenging needs an online, non-local friend; the accept button depends only on
			// IsChallenger, not on selection.
			challengeButton.SetInteractable(FriendStatus.status != Chat.Enums.EPlayerStatus.OFFLINE && !isLocalPlayer);
			acceptChallengeButton.gameObject.SetActive(IsChallenger);
			friendProgressStagePointsTxt.SetText(new LocalizedNumber(data.Friend.Score.Score.Value, false));
		}

		private void OnRemoveFriend()
		{
			Delegate.OnRemoveFriend(data.Friend);
		}
	}
}
