/*
 * Shows one spell-point reward: the spell card, its name, category, level and owning hero, plus
 * two progress bars toward the spell's next upgrade. SetReward fills every display and stores the
 * old, new and required point counts. ShowProgress and ShowProgressInstantly then read those
 * counts to move the back bar from the old share to the new one and update the point text, so
 * SetReward has to run before either of them. The info button opens the spell details dialog for
 * the stored reward.
 */
using System;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Assets.Source.Prefabed;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.UI.Helpers;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog
{
    public class SpellPointRewardVisualizer : AWidget
    {
#pragma warning disable 0649
        [SerializeField] private LocalizedTextComponent rewardAmountTxt;

        [SerializeField] private LocalizedTextComponent spellNameTxt;

        [SerializeField] private LocalizedTextComponent categoryNameTxt;

        [SerializeField] private Image spellCategoryIcon;

        [SerializeField] private LocalizedTextComponent spellLevelTxt;

        [SerializeField] private ProgressBar spellPointProgressbar;

        [SerializeField] private ProgressBar oldAmountProgressbar;

        [SerializeField] private LocalizedTextComponent spellPointProgressTxt;

        [SerializeField] private HeroAnchor heroAnchor;

        [SerializeField] private LocalizedTextComponent heroNameTxt;

        [PrefabLink] [SerializeField] private SpellCardVisualizer spellCardVisualier;

        [SerializeField] [PrefabLink] private BaseButton infoButton;

        [SerializeField] private float animationDuration = 0.5f;

#pragma warning restore 0649
        private int oldPointAmount;
        private int newPointAmount;
        private int requiredPointAmount;
        private LocalizedText progressText;
        private SpellPointsReward currentReward;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            spellCardVisualier.gameObject.SetSortingLayerInHierarchy("UI", 100);

            // Built while the point fields still hold 0. SetProgress replaces its parameters on
            // every update, so this one instance is reused for each animation frame and for the
            // instant jump.
            progressText = new LocalizedText(
                "label_spellPointProgress_questRewards",
                oldPointAmount,
                requiredPointAmount
            );
            spellPointProgressbar.SetProgress(0);
            oldAmountProgressbar.SetProgress(0);

            infoButton.AddListener(OnShowInfo);
        }

        /// <summary>
        /// Every display takes its value from the reward, so reward.Spell, its definition and owner
        /// chain, and reward.Hero are all dereferenced here.
        /// </summary>
        public void SetReward(SpellPointsReward reward)
        {
            currentReward = reward;
            spellCardVisualier.SetSpell(reward.Spell.SpellDefinition);

            // For a newly unlocked spell, the "new spell" label replaces the point amount.
            if (reward.UnlockedSpell)
                rewardAmountTxt.SetText(new LocalizedText("label_newSpell_questRewards"));
            else
                rewardAmountTxt.SetText(new LocalizedRewardAmount(reward.SpellPoints));

            spellNameTxt.SetText(new LocalizedText(reward.Spell.SpellDefinition.Description.Name));
            categoryNameTxt.SetText(new LocalizedText(reward.Spell.SpellDefinition.Category.CategoryName));
            spellCategoryIcon.sprite = reward.Spell.SpellDefinition.Category.UiIcon;
            spellLevelTxt.SetText(new LocalizedNumber(reward.Spell.Level));

            heroNameTxt.SetText(new LocalizedText(reward.Hero.Definition.Details.CharacterName));
            // Each call instantiates a fresh UI prefab from the owner's active skin, turns its
            // animation off and hands it to heroAnchor.
            var positioner = Instantiate(reward.Spell.Owner.Owner.ActiveSkin.LoadUiPrefab());
            positioner.SetAnimated(false);
            heroAnchor.SetHero(positioner);

            // The points before this reward, never below zero. Example: 30 points now with 12
            // earned gives 18.
            oldPointAmount = Mathf.Max(reward.Spell.SpellPoints - reward.SpellPoints, 0);
            newPointAmount = reward.Spell.SpellPoints;

            // At max level no cost exists; the bars stay empty and only the raw points are shown.
            // requiredPointAmount is 0 then, and AnimateProgress skips the animation.
            if (!reward.Spell.HasNextLevel())
            {
                requiredPointAmount = 0;
                oldAmountProgressbar.SetProgress(0);
                spellPointProgressbar.SetProgress(0);
                spellPointProgressTxt.SetText(new LocalizedNumber(oldPointAmount));
                return;
            }

            // Example: a cost of 50, with 18 old and 30 new points, sets the text to 18 and 50,
            // the front bar to 0.6 and the back bar to 0.36.
            requiredPointAmount = reward.Spell.GetUpgradeCost().SpellPoints;
            spellPointProgressTxt.SetText(new LocalizedText(
                "label_spellPointProgress_questRewards",
                oldPointAmount,
                requiredPointAmount
            ));
            // The front bar holds the new total at once; oldAmountProgressbar starts at the old
            // share and AnimateProgress grows it.
            spellPointProgressbar.SetProgress(newPointAmount / (float) requiredPointAmount);
            oldAmountProgressbar.SetProgress(oldPointAmount / (float) requiredPointAmount);
        }

        /// <summary>
        /// Stopping first keeps two animations from driving the bar at once. The callback runs when
        /// the animation ends.
        /// </summary>
        public void ShowProgress(Action callback)
        {
            StopAllCoroutines();
            StartCoroutine(AnimateProgress(callback));
        }

        /// <summary>
        /// Jumps straight to the end values and calls no callback. With the numbers above, the back
        /// bar goes to 0.6 and the text shows 30 of 50.
        /// </summary>
        public void ShowProgressInstantly()
        {
            StopAllCoroutines();
            // requiredPointAmount is 0 at max level; the display set in SetReward stays then.
            if (requiredPointAmount <= 0)
                return;
            SetProgress(
                newPointAmount / (float) requiredPointAmount,
                newPointAmount
            );
        }

        /// <summary>
        /// Only oldAmountProgressbar moves. spellPointProgressbar keeps the value SetReward gave
        /// it, so the animation fills the gap between the two bars.
        /// </summary>
        private void SetProgress(float progress, int currentPoints)
        {
            oldAmountProgressbar.SetProgress(progress);
            progressText.SetParameters(currentPoints, requiredPointAmount);
            spellPointProgressTxt.SetText(progressText);
        }

        /// <summary>
        /// Example: animationDuration 0.5, points 18 to 30, cost 50. At 0.25 seconds lerp is 0.5,
        /// so the bar is at 0.48 and the text shows RoundToInt(24) = 24.
        /// </summary>
        private IEnumerator AnimateProgress(Action callback)
        {
            if (requiredPointAmount > 0)
            {
                float duration = 0f;
                // Clamped so a total above the cost does not overfill the bar; the point text
                // below is not clamped.
                float oldProgress = Mathf.Clamp01(oldPointAmount / (float) requiredPointAmount);
                float newProgress = Mathf.Clamp01(newPointAmount / (float) requiredPointAmount);
                // Time-based lerp; the final SetProgress snaps to the end value, since the last
                // frame rarely lands on it.
                while (duration < animationDuration)
                {
                    // Inside the loop lerp stays below 1, so the end values are reached only
                    // through the SetProgress call after the loop.
                    float lerp = duration / animationDuration;
                    float value = Mathf.Lerp(oldProgress, newProgress, lerp);
                    var currentPoints = Mathf.RoundToInt(Mathf.Lerp(oldPointAmount, newPointAmount, lerp));
                    SetProgress(value, currentPoints);
                    yield return null;
                    // Time is added after the yield, so the first frame shows exactly the old
                    // values.
                    duration += Time.deltaTime;
                }

                SetProgress(newProgress, newPointAmount);
            }

            // The callback runs on both paths, also when there is nothing to animate.
            callback();
        }

        /// <summary>
        /// Builds a details context from the shown reward's spell and dispatches OpenDialogSignal
        /// to open SpellDetailsDialog with it.
        /// </summary>
        private void OnShowInfo()
        {
            var context = SpellDetailsDialogContext.CreateFromSpellVo(currentReward.Spell);
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SpellDetailsDialog>(context);
        }
    }
}
