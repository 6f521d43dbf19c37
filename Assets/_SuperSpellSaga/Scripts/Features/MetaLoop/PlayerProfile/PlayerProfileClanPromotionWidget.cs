/*
 * Offers promote and demote buttons for one clan member, identified by tag, and sends the requests
 * through the clan service's member level handler. After a successful change it relabels the
 * demote button and raises MemberChangedEvent. Failures from missing connectivity, user
 * cancellation and the backend are dropped silently. A target that is not a clan member gets a
 * popup, and any other failure goes to the error service.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile
{
	using _SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
	using _SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
	using _SuperSpellSaga.Scripts.UISystem.Signals;
	using _SuperSpellSaga.Scripts.UISystem.View.impl;
	using Assets._SuperSpellSaga.Scripts.Features.Clans.Helpers;
	using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
	using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
	using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
	using Assets._SuperSpellSaga.Scripts.Network;
	using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
	using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
	using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
	using Assets.Source.Prefabed;
	using GameUtilities.Communication.Registries.impl;
	using System;
	using UnityEngine;

	public class PlayerProfileClanPromotionWidget : AWidget
	{
		[PrefabLink]
		[SerializeField]
		private LabelButton promoteButton;

		[PrefabLink]
		[SerializeField]
		private LabelButton demoteButton;

		/// <summary>
		/// Raised after a successful promote or demote so the owner can refresh its view.
		/// </summary>
		public event Action MemberChangedEvent;

		/// <summary>
		/// Set by SetPlayer; both requests use it, so SetPlayer must run before either button is
		/// pressed.
		/// </summary>
		private string memberTag;

		protected override void InitializeWidget()
		{
			base.InitializeWidget();

			// The promote label is fixed here, while the demote label is chosen per member in
			// UpdateUI.
			this.promoteButton.SetLabel(new LocalizedText("label_promote_playerProfile"));
			this.promoteButton.AddListener(OnPromote);
			this.demoteButton.AddListener(OnDemote);
		}

		public void SetPlayer(string memberTag)
		{
			this.memberTag = memberTag;
			UpdateUI();
		}

		private void UpdateUI()
		{
			// The same button and the same Demote call serve both cases; only the label switches
			// to "kick" when the handler says the member cannot be demoted.
			if(GlobalContext.GetService<ClanService>().MemberLevelHandler.CanDemoteMember(this.memberTag))
			{
				this.demoteButton.SetLabel(new LocalizedText("label_demote_playerProfile"));
			}
			else
			{
				this.demoteButton.SetLabel(new LocalizedText("label_kick_playerProfile"));
			}
		}

		private void OnPromote()
		{
			GlobalContext.GetService<ClanService>().MemberLevelHandler.Promote(this.memberTag, true).Done(OnLevelUpdated, OnRequestFailed);
		}

		private void OnDemote()
		{
			GlobalContext.GetService<ClanService>().MemberLevelHandler.Demote(this.memberTag, true, true).Done(OnLevelUpdated, OnRequestFailed);
		}

		private void OnLevelUpdated()
		{
			UpdateUI();
			this.MemberChangedEvent?.Invoke();
		}

		/// <summary>
		/// The checks run in order, and each handled type returns early; only an unmatched
		/// exception reaches the error service.
		/// </summary>
		private void OnRequestFailed(Exception ex)
		{
			// Swallow exception if there is no internet connection ..
			if(ex is NoInternetException)
			{
				return;
			}

			// Swallow exception if the user canceled manually ..
			if(ex is UserCanceledException)
			{
				return;
			}

			// Swallow backend exceptions ..
			if(ex is BackendException)
			{
				return;
			}

			// A target who is no longer a clan member gets an explanatory popup with a single OK
			// button.
			if(ex is NoClanMemberException)
			{
				PopUpDialogContext popUp = new PopUpDialogContext();
				popUp.HeaderText = new LocalizedText("label_targetPlayerNoClanMember_popUpHeader");
				popUp.MessageText = new LocalizedText("label_targetPlayerNoClanMember_popUpMessage");
				popUp.AddButton(DefaultPopUpButtonLabels.Ok);
				GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(popUp);

				return;
			}

			GlobalContext.GetService<ErrorService>().ShowError(Constants.ErrorCodes.Exception, ex, true, true);
		}
	}
}
