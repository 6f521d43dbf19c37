/*
 * Points out spells that can be unlocked with tokens while the spell tree dialog is in the
 * foreground. It starts only when the feature is not LOCKED and the dialog's hero has both a
 * purchasable unlock and an unlockable spell. The sequence first runs the HighlightSpellWidgets
 * coroutine, then two guided hints that each delay input by 2 seconds, and finally reports the
 * async tutorial as finished. The dialog is looked up again through GetSpellTreeDialog each time
 * it is needed rather than being stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Entities.impl;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.MainMenu;
using Assets._SuperSpellSaga.Scripts.Features.UnlockTokens;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Pling;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/Unlock Token 2")]
    public class MainMenuAsyncTutorialUnlockTokens2 : AMainMenuAsyncTutorial
    {
        /// <summary>
        /// The same number of seconds is used for the scroll tween and for the wait that follows
        /// it, so highlighting begins once the scroll has had time to finish.
        /// </summary>
        [SerializeField] private float scrollDuration = 0.25f;
        /// <summary>
        /// Seconds between successive plings. One WaitForSeconds built from this value is reused
        /// for every spell.
        /// </summary>
        [SerializeField] private float delayBetweenPlings = 0.1f;
        [SerializeField] private Ease scrollEase = Ease.Linear;
        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))] private string uiPanelPrefab;

        public override bool IsReadyToStart()
        {
            var featureService = GlobalContext.GetService<FeatureService>();
            if (featureService.GetFeatureStatus(EFeatures.UNLOCK_TOKENS) == EFeatureStatus.LOCKED)
            {
                return false;
            }

            var spellTreeDialog = GetSpellTreeDialog();
            // A missing dialog, or one that is not in the foreground, keeps the tutorial waiting.
            if (spellTreeDialog == null || !spellTreeDialog.IsForeground)
            {
                return false;
            }

            if (!GlobalContext.GetService<UnlockTokenService>().HasPurchaseableUnlock(spellTreeDialog.Hero))
            {
                return false;
            }

            if(!GlobalContext.GetService<UnlockTokenService>().HasUnlockableSpell(spellTreeDialog.Hero.SpellTree))
            {
                return false;
            }

            return true;
        }

        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            yield return new DelegatedTutorialStep(HighlightSpellWidgets);

            yield return new GuidedUiTutorialStep(uiPanelPrefab, "tutorial_unlocktoken2_hint1_title", 
                "tutorial_unlocktoken2_hint1_text")
                .SetInputDelay(2f);

            yield return new GuidedUiTutorialStep(uiPanelPrefab, "tutorial_unlocktoken2_hint2_title",
                "tutorial_unlocktoken2_hint2_text")
                .SetInputDelay(2f);

            yield return new NotifyFinishedAsyncTutorialStep(this);
        }

        private IEnumerator HighlightSpellWidgets()
        {
            var unlockTokenService = GlobalContext.GetService<UnlockTokenService>();
            var dialog = GetSpellTreeDialog();

            var unlockableSpells = new List<SpellVO>();
            // Fills the local list for the dialog's hero. An empty result skips scrolling and
            // highlighting and leaves the scroll state untouched.
            unlockTokenService.GetUnlockableSpells(dialog.Hero, unlockableSpells);
            if (unlockableSpells.Count > 0)
            {
                // Sorts by ascending category level, so the first entry, which is the one scrolled
                // to, is a lowest-level spell. List.Sort is not stable, so spells of equal level
                // may change order.
                unlockableSpells.Sort(CompareByCategory);

                dialog.ScrollTo(unlockableSpells[0].SpellDefinition, scrollDuration, scrollEase);
                yield return new WaitForSeconds(scrollDuration);

                // Scrolling is disabled only after the scroll wait, with this tutorial as owner.
                // The call after the loop re-enables it with the same owner.
                dialog.SetScrollable(false, this);

                var delayInBetween = new WaitForSeconds(delayBetweenPlings);
                foreach (var unlockableSpell in unlockableSpells)
                {
                    var spellWidget = dialog.CollectionWidget.GetSpellWidget(unlockableSpell);
                    var rectTransform = spellWidget.SpellWidget.rectTransform();

                    // Each unlockable spell gets a circular pling on its widget's rect, using the
                    // Min scaling mode and dispatched through the global signal.
                    var data = TutorialPlingData.Create(EPlingShapes.Circle, EPlingScalingModes.Min, rectTransform);
                    GlobalContext.GetSignal<ShowPlingSignal>().Dispatch(data);
                    
                    yield return delayInBetween;
                }

                dialog.SetScrollable(true, this);
            }
        }

        private static int CompareByCategory(SpellVO first, SpellVO second)
        {
            // Subtracts the two levels. For example, levels 3 and 1 give 2, which orders the
            // level-1 spell first, and equal levels give 0.
            return first.SpellDefinition.Category.Level - second.SpellDefinition.Category.Level;
        }

        private static SpellTreeDialog GetSpellTreeDialog()
        {
            // Looks up the SpellTreeDialog from the global dialog controller; IsReadyToStart
            // treats a null result as not ready.
            return GlobalContext.GetService<DialogControllerService>().Controller.GetDialog<SpellTreeDialog>(false);
        }
    }
}
