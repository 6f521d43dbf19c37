/*
 * Offers the player to rate the game, to rate later or to close. Each choice reports through the
 * callback in GameRatingDialogContext before asking to close, with true only for the rate button.
 * Rating also opens a fixed URL through Application.OpenURL.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.LoadingScreen;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.GameRating
{
    public class GameRatingDialog : ADialog
    {
        [SerializeField]
        [PrefabLink]
        private LabelButton rateButton;
        [SerializeField]
        [PrefabLink]
        private LabelButton rateLaterButton;
        [SerializeField]
        private Button[] closeButtons;

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(GameRatingDialog));

        protected override void InitializeView()
        {
            base.InitializeView();

            rateButton.AddListener(OnRateGame);
            rateButton.SetLabel(new LocalizedText("button_rate_ratingDialog"));

            rateLaterButton.AddListener(OnRateLater);
            rateLaterButton.SetLabel(new LocalizedText("button_rateLater_ratingDialog"));

            // Every close button counts as declining, the same as rate later.
            foreach (Button closeButton in closeButtons)
            {
                closeButton.onClick.AddListener(OnCloseRequested);
            }
        }

        private void OnCloseRequested()
        {
            ReportRating(false);
            RequestClose();
        }

        private void ReportRating(bool hasRated)
        {
            // Without a context nothing is reported, and the dialog still closes.
            var context = GetContext<GameRatingDialogContext>();
            context?.Callback.TryInvoke(hasRated);
        }

        private void OnRateGame()
        {
            LOGGER.LogInfo("User rates game.");
            // The URL opens before the result is reported and the dialog closes.
            RateGameOnAndroid();
            ReportRating(true);
            RequestClose();
        }

        private void OnRateLater()
        {
            ReportRating(false);
            RequestClose();
        }

        private void RateGameOnAndroid()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.lanralio.superspellheroes");
        }
    }
}
