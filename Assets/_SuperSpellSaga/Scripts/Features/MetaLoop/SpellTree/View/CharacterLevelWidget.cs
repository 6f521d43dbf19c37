/*
 * Draws a hero's level, XP text and XP progress bar, and runs coroutines that animate XP gain and
 * a level-up. SetCharacter stores the hero and redraws through UpdateUI. A caller can then chain
 * AnimateProgress or AnimateMaxLevelProgress, and AnimateLevelUp, as coroutines. All entry points
 * share the animator's Upgradeable flag. Only AnimateLevelUp turns it on, and every other entry
 * point turns it off.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.Animation;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View
{
    public class CharacterLevelWidget : AWidget
    {
        #region Properties
        public Transform CurrencyTarget => currencyTarget;
        #endregion

        #region Inspector fields
        [SerializeField]
        private Animator animator = default!;
        [SerializeField]
        private LocalizedTextComponent levelTxt = default!;
        [SerializeField]
        private LocalizedTextComponent xpProgressTxt = default!;
        [SerializeField]
        private ProgressBar levelProgressBar = default!;
        [SerializeField]
        private Transform currencyTarget = default!;
        #endregion

        #region Fields
        /// <summary>
        /// Null until SetCharacter is called. While it is null, UpdateUI only clears the
        /// Upgradeable flag and leaves the texts and bar as they are.
        /// </summary>
        private Hero? character;
        #endregion

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            // Starts the bar empty so nothing stale shows before a hero is set.
            levelProgressBar.SetProgress(0);
        }

        public void SetCharacter(Hero character)
        {
            this.character = character;
            UpdateUI();
        }

        /// <summary>
        /// Counts the max-level XP label from oldXp to newXp over the given duration. The bar stays
        /// at 0 because a maxed hero has no next level.
        /// </summary>
        public IEnumerator AnimateMaxLevelProgress(float duration, int oldXp, int newXp)
        {
            SetUpgradeable(false);
            levelProgressBar.SetProgress(0);
            float time = 0;
            var progressText = new LocalizedText("label_xp_maxLevel", new LocalizedNumber(oldXp));
            while (time <= duration)
            {
                // Completion runs from 0 toward 1 as frame time accumulates. The last pass usually
                // ends below 1, which is why the final value is set again after the loop.
                float completion = time / duration;
                int currentValue = Mathf.RoundToInt(Mathf.Lerp(oldXp, newXp, completion));
                progressText.SetParameters(currentValue);
                xpProgressTxt.SetText(progressText);
                yield return null;
                time += Time.deltaTime;
            }
            progressText.SetParameters(newXp, newXp);
            xpProgressTxt.SetText(progressText);
        }

        /// <summary>
        /// Animates the bar and the "xp / required" text together from oldXp to newXp. For example,
        /// with oldXp 40, newXp 100 and requiredXp 200 at half the duration, the bar is at 0.35 and
        /// the text shows 70.
        /// </summary>
        public IEnumerator AnimateProgress(float duration, int oldXp, int newXp, int requiredXp)
        {
            SetUpgradeable(false);
            float time = 0;
            // Caps the target at the level threshold so the bar never passes full. For example,
            // newXp 250 with requiredXp 200 animates only up to 200 and a progress of 1.0.
            newXp = Mathf.Min(newXp, requiredXp);
            float startProgress = oldXp / (float)requiredXp;
            float endProgress = newXp / (float)requiredXp;
            var progressText = new LocalizedText("label_xp_progress", new LocalizedNumber(oldXp), new LocalizedNumber(requiredXp));
            while (time <= duration)
            {
                float completion = time / duration;
                levelProgressBar.SetProgress(Mathf.Lerp(startProgress, endProgress, completion));
                int currentValue = Mathf.RoundToInt(Mathf.Lerp(oldXp, newXp, completion));
                progressText.SetParameters(currentValue, requiredXp);
                xpProgressTxt.SetText(progressText);
                yield return null;
                time += Time.deltaTime;
            }
            // Snaps the bar and text to the exact end values, since the loop's last frame usually
            // stops short of completion 1.
            levelProgressBar.SetProgress(newXp / (float)requiredXp);
            progressText.SetParameters(newXp, requiredXp);
            xpProgressTxt.SetText(progressText);
        }

        /// <summary>
        /// Turns on Upgradeable and then waits one full play of whatever animator state layer 0 is
        /// in.
        /// </summary>
        public IEnumerator AnimateLevelUp()
        {
            SetUpgradeable(true);
            // Waiting until the end of the frame gives the animator a chance to react to the flag.
            // Without it, the length read below could belong to the state that was playing before.
            yield return new WaitForEndOfFrame();
            float animationTime = animator.GetCurrentAnimatorStateInfo(0).length;
            yield return new WaitForSeconds(animationTime);
        }

        /// <summary>
        /// Picks one of three layouts. A locked hero shows level 1, an empty bar and no XP text. A
        /// max-level hero shows the max label, an empty bar and its raw XP. Any other hero shows
        /// its level, XP against the level-up requirement, and the matching fill.
        /// </summary>
        public void UpdateUI()
        {
            // Clears any level-up pose left by AnimateLevelUp before the static state is drawn.
            SetUpgradeable(false);
            if (character != null)
            {
                if (character.IsLocked())
                {
                    levelTxt.SetText(new LocalizedText("label_level_levelWidget", 1));
                    levelProgressBar.SetProgress(0);
                    xpProgressTxt.SetText(EmptyText.Instance);
                }
                else if (character.IsMaxLevel)
                {
                    levelProgressBar.SetProgress(0);
                    levelTxt.SetText(new LocalizedText("label_maxLevel_levelWidget"));
                    xpProgressTxt.SetText(new LocalizedText("label_xp_maxLevel", new LocalizedNumber(character.Xp)));
                }
                else
                {
                    levelTxt.SetText(new LocalizedText("label_level_levelWidget", character.Level));
                    xpProgressTxt.SetText(new LocalizedText("label_xp_progress", new LocalizedNumber(character.Xp), new LocalizedNumber(character.GetRequiredXpForLevelUp())));
                    var requiredXp = (float)character.GetRequiredXpForLevelUp();
                    // A requirement of 0 gives a fill of 0 instead of dividing by zero. For
                    // example, Xp 30 with a requirement of 120 gives a fill of 0.25.
                    var xpProgress = requiredXp > 0 ? (float)character.Xp / requiredXp : 0f;
                    levelProgressBar.SetProgress(xpProgress);
                }
            }
        }

        /// <summary>
        /// Sets the animator's Upgradeable bool, the flag shared by every entry point above.
        /// </summary>
        private void SetUpgradeable(bool isUpgradeable)
        {
            animator.SetBoolSafe("Upgradeable", isUpgradeable);
        }
    }
}
