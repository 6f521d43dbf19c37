/*
 * Decides whether to show GameRatingDialog and records the answer in local storage as JSON. A
 * stored HasRated stops all further prompts. Otherwise the dialog reappears once at least seven
 * days have passed since the stored timestamp, and it shows at once when nothing is stored. The
 * dialog's callback clears the in-progress flag, writes the answer with the current UTC ticks and
 * dispatches GameRatingResponseSignal.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Persistence.api;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.GameRating
{
    public class RateGameCommand : ICommand
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(RateGameCommand));

        private const string playerPrefsKey = "gameRating";

        private static readonly System.TimeSpan minimalTimeBetweenRating = System.TimeSpan.FromDays(7);

        /// <summary>
        /// Set while a dialog is open, so repeated Execute calls do not stack dialogs; only the
        /// dialog's callback clears it.
        /// </summary>
        private bool isRating;

        public void Execute()
        {
            if (isRating)
            {
                LOGGER.LogWarning("Rating in progress!");
                return;
            }

            var storage = GlobalContext.GetService<ILocalStorageReader>();

            if (storage.HasValue(playerPrefsKey))
            {
                var data = JsonUtility.FromJson<RateData>(storage.GetString(playerPrefsKey, string.Empty));

                if (data.HasRated)
                {
                    LOGGER.LogInfo("Player already rated.");
                    return;
                }

                // The timestamp is stored as UTC ticks and compared against UtcNow; a stamp eight
                // days old passes the check, and one three days old does not.
                var timeSinceLastRequest = (System.DateTime.UtcNow - new System.DateTime(data.LastRequestTimeStamp));
                if (timeSinceLastRequest >= minimalTimeBetweenRating)
                {
                    data.LastRequestTimeStamp = System.DateTime.UtcNow.Ticks;
                    LOGGER.LogInfo("Requesting another rating after {0}.", timeSinceLastRequest);
                    ShowRatingDialog();
                    return;
                }

                LOGGER.LogInfo("Rating not requested. Time since last rating: {0}", timeSinceLastRequest);
                return;
            }

            LOGGER.LogInfo("First rating.");
            ShowRatingDialog();
        }

        private void ShowRatingDialog()
        {
            isRating = true;

            var context = new GameRatingDialogContext
            {
                Callback = OnGameRatingResponseReceived
            };

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<GameRatingDialog>(context);
        }

        private void OnGameRatingResponseReceived(bool rated)
        {
            isRating = false;

            LOGGER.LogInfo("Rating response received: {0}", rated ? "Rated" : "No rating");
            
            var storage = GlobalContext.GetService<ILocalStorageWriter>();
            // Each answer overwrites the stored record, so the seven-day wait counts from the
            // latest answer rather than from when the dialog opened.
            var data = new RateData
            {
                Version = GameVersion.RateVersion,
                LastRequestTimeStamp = System.DateTime.UtcNow.Ticks,
                HasRated = rated
            };
            storage.SetString(playerPrefsKey, JsonUtility.ToJson(data));

            GlobalContext.GetSignal<GameRatingResponseSignal>().Dispatch(rated);
        }

        /// <summary>
        /// JsonUtility needs this attribute and public fields to read and write the record.
        /// </summary>
        [System.Serializable]
        private class RateData
        {
            public long LastRequestTimeStamp;
            public bool HasRated;
            public string Version;
        }
    }
}
