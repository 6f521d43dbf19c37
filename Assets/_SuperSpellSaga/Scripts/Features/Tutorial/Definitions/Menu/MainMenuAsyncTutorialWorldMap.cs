/*
 * Adds a world-map hint to the stage-bound tutorial and inherits its start and skip rules from
 * MainMenuAsyncTutorialStageDialog. The hint shows the world-map context panel, is given
 * IsWorldMapOpenend as its condition and delays input by 0.25 seconds. Its action returns
 * main-dialog interaction through the supplied anchor.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WorldMap;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/World Map")]
    public class MainMenuAsyncTutorialWorldMap : MainMenuAsyncTutorialStageDialog
    {
        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))] 
        private string uiPanelPrefab;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string worldMapUiContextPrefab;

        protected override IEnumerable<ITutorialStep> GetAdditionalTutorialSteps(object interactionAnchor, ITutorialController controller)
        {
            yield return new GuidedUiTutorialStep(uiPanelPrefab,
                "tutorial_area2_hint1_title",
                "tutorial_area2_hint1_text",
                this.worldMapUiContextPrefab,
                null,
                this.IsWorldMapOpenend,
                () =>
                {
                    GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor);
                })
                    .SetInputDelay(0.25f);
        }

        /// <summary>
        /// True only while the foreground dialog is a WorldMapDialog. A null foreground dialog, or
        /// one of any other type, makes the as-cast yield null and the result false.
        /// </summary>
        private bool IsWorldMapOpenend()
        {
            var controller = GlobalContext.GetService<DialogControllerService>().Controller;

            return controller.GetForegroundDialog() as WorldMapDialog != null;
        }

        /// <summary>
        /// Asks the base tutorial to lock scrolling, as the first unlock-token tutorial also does.
        /// </summary>
        protected override bool DoLockScrolling()
        {
            return true;
        }
    }
}
