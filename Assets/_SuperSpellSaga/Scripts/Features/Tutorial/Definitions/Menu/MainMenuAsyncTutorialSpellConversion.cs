/*
 * Defines a tutorial asset for the spell conversion choice on the rewards dialog. It is ready only
 * while that dialog is in the SpellConversionSelection state and its SpellPointRewardSummaryWidget
 * allows conversion. Its steps show the optional opening dialogue and then run PlingSpells, which
 * marks each convertible cell with a circle pling spread over totalEffectTime. Finally it shows a
 * guided hint and reports the tutorial as finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Pling;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/Spell Conversion")]
    public class MainMenuAsyncTutorialSpellConversion : AMainMenuAsyncTutorial
    {
        // PRIVATE MEMBERS

        [SerializeField]
        private float totalEffectTime = 1f;

        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))]
        private string uiPanelPrefab;

        // PRIVATE MEMBERS

        private SpellPointRewardSummaryWidget summaryWidget;
        private RewardsDialog cachedRewardsDialog;
        /// <summary>
        /// Looks the dialog up lazily and caches it. While the cached value is null, whether
        /// because the controller is null or no dialog is found, the lookup repeats on the next
        /// access; once found, the dialog is reused.
        /// </summary>
        private RewardsDialog rewardsDialog
        {
            get
            {
                if (this.cachedRewardsDialog == null)
                {
                    this.cachedRewardsDialog = GlobalContext.GetService<DialogControllerService>().Controller?.GetDialog<RewardsDialog>(false);
                }

                return this.cachedRewardsDialog;
            }
        }

        // ITutorialSequenceDefinition

        public override bool IsReadyToStart()
        {
            return IsReadyToConvertSpells();
        }

        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            if (this.openingDialogue != null)
            {
                yield return this.openingDialogue;
            }

            // PlingSpells does nothing when the dialog, its summary widget or any convertible
            // cells are missing.
            yield return new DelegatedTutorialStep(PlingSpells);

            yield return new GuidedUiTutorialStep(uiPanelPrefab,
                "tutorial_unlocktoken4_hint1_title",
                "tutorial_unlocktoken4_hint1_text").SetInputDelay(0.25f);

            yield return new NotifyFinishedAsyncTutorialStep(this);
        }

        // PRIVATE METHODS

        private IEnumerator PlingSpells()
        {
            if (rewardsDialog != null && rewardsDialog.TryGetWidget(out SpellPointRewardSummaryWidget widget))
            {
                var cells = widget.GetCells(x => x.IsConvertible);

                if (cells.Count > 0)
                {
                    // The gap is totalEffectTime split evenly across the cells: 1 second over 4
                    // cells gives 0.25 seconds between plings. One WaitForSeconds instance is
                    // reused for every cell, and the Count check above keeps the divisor above
                    // zero.
                    var delay = new WaitForSeconds(totalEffectTime / cells.Count);
                    foreach (var cell in cells)
                    {
                        GlobalContext.GetSignal<ShowPlingSignal>().Dispatch(TutorialPlingData.Create(
                            EPlingShapes.Circle,
                            EPlingScalingModes.Min, cell.ConversionAnchor));
                        yield return delay;
                    }
                }
            }
        }

        private bool IsReadyToConvertSpells()
        {
            // The conditions short-circuit in order. TryGetWidget stores the widget in
            // summaryWidget as a side effect before AllowConversion is read.
            return rewardsDialog != null
                   && rewardsDialog.PresentationState == ERewardPresentationStates.SpellConversionSelection
                   && rewardsDialog.TryGetWidget(out this.summaryWidget)
                   && this.summaryWidget.AllowConversion;
        }
    }
}
