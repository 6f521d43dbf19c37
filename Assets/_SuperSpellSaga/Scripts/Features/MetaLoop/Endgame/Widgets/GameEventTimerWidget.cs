/*
 * Shows the selected game event's season name and a state label, with a countdown appended while
 * the event is Running. It renders the event that is current at initialization, then follows
 * CurrentGameEventChangedSignal. On each change it moves its OnTimerUpdated subscription from the
 * old event to the new one, so only the shown event drives the text. Language changes rebuild the
 * state and name texts, and both click targets open EndgameRulesDialog. DestroyWidget undoes every
 * subscription made during initialization.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Widgets
{
    public class GameEventTimerWidget : AWidget
    {
        [SerializeField]
        private LocalizedTextComponent eventNameText;
        [SerializeField]
        private LocalizedTextComponent eventTimerText;
        [SerializeField]
        private Button clickArea;
        [SerializeField]
        [PrefabLink]
        private Button infoButton;

        private GameEvent currentEvent;

        private LocalizedTimerWithUnits timerText;
        private ILocalizedText stateText;

        private LocalizedTextChain assembledText;

        /// <summary>
        /// Maps EventStatus names to localization keys, and RewardPending reuses the ended label;
        /// lookups here use status names only.
        /// </summary>
        private readonly Dictionary<string, string> LocaDictionary = new Dictionary<string, string>
        {
            {"Scheduled", "label_timer_event_state_scheduled"},
            {"Running", "label_timer_event_state_running"},
            {"Ended", "label_timer_event_state_ended"}, 
            {"RewardPending", "label_timer_event_state_ended"},
            {"Endgame", "label_timer_event_type_endgame"},
            {"Placeholder", "label_timer_event_comingSoon"}
        };
        
        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            timerText = new LocalizedTimerWithUnits(TimeSpan.Zero, 2);
            assembledText = new LocalizedTextChain(" ");

            clickArea.onClick.AddListener(OnClicked);
            infoButton.onClick.AddListener(OnClicked);
            
            // Renders the current event before subscribing, so the widget is filled even if no
            // change signal follows.
            UpdateGameEvent(GlobalContext.GetService<GameEventService>().CurrentEvent);
            GlobalContext.GetSignal<CurrentGameEventChangedSignal>().AddListener(UpdateGameEvent);
            GlobalContext.GetSignal<LanguageChangedSignal>().AddListener(OnLanguageChanged);
        }

        protected override void DestroyWidget()
        {
            GlobalContext.GetSignal<CurrentGameEventChangedSignal>().RemoveListener(UpdateGameEvent);
            GlobalContext.GetSignal<LanguageChangedSignal>().RemoveListener(OnLanguageChanged);

            clickArea.onClick.RemoveListener(OnClicked);
            infoButton.onClick.RemoveListener(OnClicked);
            
            // Detaching keeps the event from calling UpdateTimer on a destroyed widget.
            if (currentEvent != null)
            {
                currentEvent.OnTimerUpdated -= UpdateTimer;
            }
            
            base.DestroyWidget();
        }

        private void UpdateGameEvent(GameEvent gameEvent)
        {
            // Unsubscribes from the previous event first; otherwise both events would keep writing
            // to the same text.
            if (currentEvent != null)
            {
                currentEvent.OnTimerUpdated -= UpdateTimer;
            }

            currentEvent = gameEvent;
            // A null event leaves the previously shown texts in place and only drops the
            // reference.
            if (gameEvent == null) return;

            // Statuses without an entry, such as Unknown, get EmptyText.
            stateText = LocaDictionary.TryGetValue(gameEvent.EventStatus.ToString(), out string text) ? new LocalizedText(text) : (ILocalizedText)EmptyText.Instance;

            gameEvent.OnTimerUpdated += UpdateTimer;
            // Draws at once with the current remaining time instead of waiting for the next tick.
            UpdateTimer(gameEvent.TimeRemaining);

            // The season name is looked up by the event's Month.
            var endgameSeason = GlobalContext.GetModel<GameDatabaseModel>().Database.EndgameDatabase.GetSeason(gameEvent.Month);
            eventNameText.SetText(new LocalizedText(endgameSeason.SeasonName));
        }

        private void OnClicked()
        {
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<EndgameRulesDialog>();
        }

        private void UpdateTimer(float remaining)
        {
            timerText.SetDuration(TimeSpan.FromSeconds(remaining));
            // Only Running shows the countdown; a Scheduled event, for example, shows its label
            // alone even though TimeRemaining counts down to its start.
            bool isRunning = currentEvent.EventStatus == EventStatus.Running;
            UpdateText(isRunning);
        }

        private void OnLanguageChanged()
        {
            if (currentEvent == null) return;

            // Rebuilt so the new language is picked up; it must be set before UpdateTimer, which
            // reads stateText.
            string key = currentEvent.EventStatus.ToString();
            stateText = new LocalizedText(LocaDictionary.ContainsKey(key) ? LocaDictionary[key] : "");

            var endgameSeason = GlobalContext.GetModel<GameDatabaseModel>().Database.EndgameDatabase.GetSeason(currentEvent.Month);
            eventNameText.SetText(new LocalizedText(endgameSeason.SeasonName));

            UpdateTimer(currentEvent.TimeRemaining);
        }

        private void UpdateText(bool isRunning)
        {
            // Rebuilt on each call, holding the state label followed by either the countdown or
            // EmptyText.
            assembledText.Clear();
            assembledText.Add(stateText);
            assembledText.Add(isRunning ? (ILocalizedText)timerText : EmptyText.Instance);
            
            eventTimerText.SetText(assembledText);
        }
    }
}
