/*
 * Builds a three-way leaderboard switch for global, local and clan from radio buttons, and shows
 * either the player leaderboard or the clan leaderboard for the chosen option. Each button is
 * mapped to a filter string in a dictionary, and the radio controller tracks the selection. On
 * each change the widget looks up the filter for the selected button, activates the matching
 * leaderboard object and raises OnLeaderboardSelected with that string.
 */
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Social.Leaderboard
{
    using System;
    using System.Collections.Generic;
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
    using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.RadioButtons;
    using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
    using Source.Prefabed;
    using UnityEngine;
    using UnityUtilities.Extensions;

    public class LeaderboardToggleWidget : AWidget
    {
        private readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(LeaderboardToggleWidget));

        [SerializeField, PrefabLink] LabeledRadioButton globalButton;
        [SerializeField, PrefabLink] LabeledRadioButton localButton;
        [SerializeField, PrefabLink] LabeledRadioButton clanButton;
        [SerializeField] private GameObject playerLeaderboard;
        [SerializeField] private GameObject clanLeaderboard;

        private Dictionary<IRadioButton, string> filters;

        private RadioButtonGroupController radioController;

        public event Action<string> OnLeaderboardSelected;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            radioController = new RadioButtonGroupController();
            // Filter strings are keyed by button instance, so a selection maps back to its board
            // type without depending on button order.
            filters = new Dictionary<IRadioButton, string>();

            globalButton.SetLabel(new LocalizedText("label_global_leaderboard"));
            localButton.SetLabel(new LocalizedText("label_local_leaderboard"));
            clanButton.SetLabel(new LocalizedText("label_clan_leaderboard"));

            filters.Add(globalButton, "global");
            filters.Add(localButton, "local");
            filters.Add(clanButton, "clan");

            radioController.AddButton(globalButton);
            radioController.AddButton(localButton);
            radioController.AddButton(clanButton);

            // The first button, global, starts selected. The handler is attached afterwards, so
            // any event raised by this first selection does not reach OnOptionSelected.
            radioController.SelectOption(0);
            radioController.OnOptionSelected += OnOptionSelected;
        }

        private void OnOptionSelected(int index)
        {
            // The index argument is not read; the board type comes from the selected button.
            string selectedBoardType = GetSelectedBoardType();

            clanLeaderboard.SetActive(selectedBoardType == "clan");
            // Global and local share the player leaderboard object; only the filter string passed
            // on differs.
            playerLeaderboard.SetActive(selectedBoardType == "local" || selectedBoardType == "global");

            OnLeaderboardSelected.TryInvoke(selectedBoardType);
        }

        public string GetSelectedBoardType()
        {
            var selectedButton = radioController.GetSelectedButton();

            if (filters.TryGetValue(selectedButton, out var val))
            {
                return val;
            }

            // An unmapped selection logs a warning and falls back to local, so callers always get
            // one of the three known strings.
            LOGGER.LogWarning("Leaderboard filter not found for button radio button at index: " + radioController.GetSelectedIndex());
            return "local";
        }
    }
}
