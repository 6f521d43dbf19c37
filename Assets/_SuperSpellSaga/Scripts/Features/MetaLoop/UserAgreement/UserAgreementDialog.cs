/*
 * Asks the user to accept the user agreement, with buttons that open the privacy policy and terms
 * of service pages in the browser. Confirming runs the context callback and then closes the
 * dialog.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.UserAgreement
{
	public class UserAgreementDialog : ADialog
	{
		[SerializeField]
		private LabelButton confirmButton;

		[SerializeField]
		private Button showPrivacyPolicyButton;

		[SerializeField]
		private Button showTermsOfServiceButton;

		protected override void InitializeView()
		{
			base.InitializeView();
			confirmButton.SetLabel(new LocalizedText("button_confirm_userAgreement"));
			confirmButton.AddListener(OnAccepted);
			showPrivacyPolicyButton.onClick.AddListener(OnShowPrivacyPolicy);
			showTermsOfServiceButton.onClick.AddListener(OnShowTermsOfService);
		}

		/// <summary>
		/// Overrides the base handler with an empty body, so the back button does nothing and
		/// confirming is the only way to close.
		/// </summary>
		protected override void OnBackButtonPressed()
		{
		}

		private void OnShowPrivacyPolicy()
		{
			Application.OpenURL("https://studio.example/privacy/");
		}

		private void OnShowTermsOfService()
		{
			Application.OpenURL("https://studio.example/terms-of-service/");
		}

		private void OnAccepted()
		{
			UserAgreementDialogContext context = GetContext<UserAgreementDialogContext>();
			// Without a context no callback runs, but the dialog still closes.
			if (context != null)
			{
				context.Callback();
			}
			RequestClose();
		}
	}
}
