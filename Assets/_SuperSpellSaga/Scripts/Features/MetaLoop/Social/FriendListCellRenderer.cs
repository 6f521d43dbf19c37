/*
 * Compact friend row that shows a challenge overlay for challengers and hides the accept button
 * while the row is selected. The accept button stays in step whether the selection or the data
 * changed last.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
	public sealed class FriendListCellRenderer : BaseFriendListCellRenderer
	{
		[SerializeField]
		private GameObject challengeOverlay;

		public override void SetSelected(bool isSelected)
		{
			base.SetSelected(isSelected);
			acceptChallengeButton.gameObject.SetActive(!isSelected && IsChallenger);
		}

		protected override void OnDataUpdated()
		{
			base.OnDataUpdated();
			bool isLocalPlayer = data.Friend.IsLocalPlayer;
			challengeOverlay.SetActive(IsChallenger);
			challengeButton.SetInteractable(FriendStatus.status != Chat.Enums.EPlayerStatus.OFFLINE && !isLocalPlayer);
			acceptChallengeButton.gameObject.SetActive(!interactionOverlay.activeSelf && IsChallenger);
		}
	}
}
