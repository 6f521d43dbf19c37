/*
 * Holds the clan search filter controls and builds a ClanFilter from them on request. Every
 * control change, expand, collapse and name edit ends in OnFilterChanged, which fires
 * OnFilterUpdated so the owner can re-check the filter; the widget never searches by itself.
 * InitializeWidget wires the controls, limits both member counts to 1 to 30, loads the score steps
 * and starts the advanced panel hidden, then calls ResetFilter for default values. The min and max
 * member toggles adjust each other so the minimum is not left above the maximum.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Icons;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.DataProviders;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ClanFilterWidget : AWidget
    {
        /// <summary>
        /// Raised after any filter value changes; listeners read the new state through GetFilter.
        /// </summary>
        public UnityEvent OnFilterUpdated;
        
        [SerializeField] private Button                                         nameInputClearButton;
        [SerializeField] private TMP_InputField                                 nameInputField;
        
        [SerializeField] private ExpandButton                                   expandButton;
        [SerializeField] [PrefabLink] private LabelButton                       regionSelectButton;
        [SerializeField] private ClanRegionSelectorWidget                       regionSelector;
        [SerializeField] [PrefabLink] private NumberToggleWidget                minMemberToggle;
        [SerializeField] [PrefabLink] private MultiOptionToggleWidget           scoreToggle;
        [SerializeField] [PrefabLink] private NumberToggleWidget                maxMemberToggle;
        [SerializeField] [PrefabLink] private ToggleWidget                      joinableToggle;
        
        [SerializeField] private Animator animator;

        private static class AnimatorParams
        {
            public static readonly int bool_visible = Animator.StringToHash("Visible");
            public static readonly int state_showing = Animator.StringToHash("Showing");
            public static readonly int state_hidden = Animator.StringToHash("Hidden");
        }

        /// <summary>
        /// Becomes true the first time the advanced panel is expanded and stays true until
        /// ResetFilter. While it is false, typing a name turns the joinable toggle off.
        /// </summary>
        private bool hasUsedAdvanvedFilter;
        private ListMultiOptionDataProvider<int> requiredScoreDataProvider;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            joinableToggle.OnChanged.AddListener(x => OnFilterChanged());
            regionSelectButton.AddListener(() =>
            {
                regionSelector.ShowList(false);
            });
            regionSelector.UpdateRegions(true);
            regionSelector.OnRegionChanged += value => OnFilterChanged();
            
            scoreToggle.OnOptionChanged += x => OnFilterChanged();
            
            minMemberToggle.OnNumberChanged += OnMinMemberChanged;
            // Both member toggles span 1 to 30 in steps of 1, the same bounds ResetFilter selects
            // as defaults.
            minMemberToggle.SetRange(1, 30, 1);
            
            maxMemberToggle.OnNumberChanged += OnMaxMembersChanged;
            maxMemberToggle.SetRange(1, 30, 1);

            // The score toggle lists each ClanScoreRequirement step as a localized number;
            // GetFilter later reads the step back by the toggle's selected index.
            var dataProvider = new ListMultiOptionDataProvider<int>(score => new LocalizedNumber(score));
            dataProvider.Options.AddRange(ClanScoreRequirement.Steps);
            scoreToggle.SetDataProvider(dataProvider);

            nameInputField.onValueChanged.AddListener(OnTextSearchChanged);
            nameInputClearButton.onClick.AddListener(() =>
            {
                nameInputField.text = string.Empty;
            });
            nameInputClearButton.gameObject.SetActive(false);

            expandButton.OnToggle += OnFilterToggled;
            expandButton.SetState(false, false);
            
            animator.SetBool(AnimatorParams.bool_visible, false);
            // Playing the Hidden state at normalized time 0 puts the panel straight into its
            // closed pose instead of animating there.
            animator.Play(AnimatorParams.state_hidden, 0, 0);
            
            requiredScoreDataProvider = new ListMultiOptionDataProvider<int>(score => new LocalizedNumber(score));
            requiredScoreDataProvider.Options.AddRange(ClanScoreRequirement.Steps);
            
            ResetFilter();
        }

        public ClanFilter GetFilter()
        {
            var clanService = GlobalContext.GetService<ClanService>();
            // The selected index picks an entry from ClanScoreRequirement.Steps, and
            // ClanService.UnconvertScore maps it before it becomes MinScore. The toggle's option
            // order must therefore match Steps, as set up in InitializeWidget.
            var unconvertedMinScore = clanService.UnconvertScore(ClanScoreRequirement.Steps[scoreToggle.SelectedIndex]);
            
            return new ClanFilter
            {
                Name = nameInputField.text,
                Region = regionSelector.SelectedRegion,
                IsJoinable = joinableToggle.IsActivated,
                MinScore = unconvertedMinScore,
                MinMemberCount = minMemberToggle.SelectedNumber,
                MaxMemberCount = maxMemberToggle.SelectedNumber
            };
        }

        public void Collapse()
        {
            // Closes the advanced panel and then notifies listeners; the search dialog calls this
            // after results arrive.
            expandButton.SetState(false);
            OnFilterChanged();
        }
        
        private void OnMinMemberChanged(int minMembers)
        {
            // Raising the minimum above the maximum pulls the maximum up with it: with max at 10,
            // picking a min of 12 also selects 12 on the max toggle.
            if (maxMemberToggle.SelectedNumber < minMembers)
                maxMemberToggle.SelectNumber(minMembers);

            OnFilterChanged();
        }

        private void OnMaxMembersChanged(int maxMembers)
        {
            // The mirror of the min case: with min at 15, picking a max of 8 also moves min down
            // to 8.
            if (minMemberToggle.SelectedNumber > maxMembers)
                minMemberToggle.SelectNumber(maxMembers);
            
            OnFilterChanged();
        }

        private void OnFilterToggled(bool expanded)
        {
            animator.SetBool(AnimatorParams.bool_visible, expanded);
            // Expanding marks the advanced filter as used. Collapsing also closes the region list,
            // so it is not left open behind the hidden panel.
            if (expanded)
                hasUsedAdvanvedFilter = true;
            else
                regionSelector.HideList();
            
            OnFilterChanged();
        }

        private void OnTextSearchChanged(string text)
        {
            var hasTextInput = !string.IsNullOrEmpty(text);
            nameInputClearButton.gameObject.SetActive(hasTextInput);
            // A name search made before the advanced panel was ever opened drops the joinable
            // restriction, so clans that cannot be joined are found by name too.
            if (hasTextInput && !hasUsedAdvanvedFilter)
                joinableToggle.SetState(false);
            
            OnFilterChanged();
        }

        public void ResetFilter()
        {
            hasUsedAdvanvedFilter = false;
            nameInputField.text = string.Empty;
            // Defaults are an empty name, the Undefined region from the clan region database,
            // joinable clans only, 1 to 30 members and the first score step.
            regionSelector.SelectRegion(GlobalContext.GetModel<GameDatabaseModel>().Database.ClanRegionDatabase.Undefined);
            joinableToggle.SetState(true);
            minMemberToggle.SelectNumber(1);
            maxMemberToggle.SelectNumber(30);
            scoreToggle.SelectOption(0);
        }

        private void OnFilterChanged()
        {
            OnFilterUpdated.Invoke();
        }
    }
}
