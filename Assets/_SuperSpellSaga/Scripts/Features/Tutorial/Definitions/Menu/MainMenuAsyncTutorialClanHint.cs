/*
 * Clan hint tutorial. Its extra steps show a guided panel pointing to the clan tab, then switch
 * the main dialog to that tab, then show a titled hint over it. The tutorial may be skipped once
 * the user is already a clan member.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using System.Collections.Generic;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Events;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/Clan Hint")]
    public class MainMenuAsyncTutorialClanHint : MainMenuAsyncTutorialStageRangeDialog
    {
        /// <summary>
        /// Asset path of the guided panel prefab used by both guided steps.
        /// </summary>
        [SerializeField]
        [AssetPath(typeof(TutorialUIPanelScript))]
        private string uiPanelPrefab;

        /// <summary>
        /// Asset path of the context prefab, shown only in the first guided step.
        /// </summary>
        [SerializeField]
        [AssetPath(typeof(TutorialUiContextPanelScript))]
        private string openClanTabContextPrefab;

        protected override IEnumerable<ITutorialStep> GetAdditionalTutorialSteps(object interactionAnchor, ITutorialController controller)
        {
            yield return new GuidedUiTutorialStep(uiPanelPrefab, null, null, openClanTabContextPrefab, null, null, null, null, null);
            // Enables dragging and opens the clan tab, so the hint that follows appears over the
            // clan view.
            yield return CustomTutorialStep.Create(() =>
            {
                GetMainDialog().SetDragable(true);
                GetMainDialog().ShowTab(EMainDialogTabs.Clan, true);
            });
            // Title and text are passed as localization keys.
            yield return new GuidedUiTutorialStep(uiPanelPrefab, "tutorial_clanhint_hint1_title", "tutorial_clanhint_hint1_text", null, null, null, null, null, null);
        }

        private static MainDialog GetMainDialog()
        {
            return GlobalContext.GetService<DialogControllerService>().Controller
                .GetDialog<MainDialog>(false);
        }

        /// <summary>
        /// Clan members may skip; for everyone else the base class answer applies.
        /// </summary>
        public override bool CanBeSkipped()
        {
            if (GlobalContext.GetService<ClanService>().IsClanMember())
            {
                return true;
            }

            return base.CanBeSkipped();
        }
    }
}
