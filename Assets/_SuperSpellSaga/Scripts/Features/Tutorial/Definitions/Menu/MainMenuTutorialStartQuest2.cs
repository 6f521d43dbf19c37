/*
 * A shorter follow-up quest sequence: after the main dialog transition it locks scrolling, points
 * at the quest slot until its panel opens, reports the finish and then unlocks scrolling. It uses
 * MainMenuTutorialStartQuest.GetOpenQuestMapSlot, so it targets the same last QUEST slot. The
 * serialized mapSlotDefinition makes it skippable when that slot is a different one.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Dialogs.Quest;
using Assets._SuperSpellSaga.Scripts.UISystem.UIPanels;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Network = Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.src.Network;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName="Tutorial_",menuName="SuperSpellSaga/Tutorial/Menu/03a StartQuest2")]
    public class MainMenuTutorialStartQuest2 : AMainMenuTutorialSequenceDefinition
    {
        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))]
        private string uiPanelPrefab;
        [SerializeField, AssetPath(typeof(MapSlotTutorialContextPanel))]
        private string openQuestContextPrefab;
        /// <summary>
        /// Used only in CanBeSkipped, where its Id is compared with the open quest slot's.
        /// </summary>
        [SerializeField]
        private MapSlotDefinition mapSlotDefinition;

        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            var interactionAnchor = new object();
            
            foreach (var t in GlobalContext.GetService<TutorialService>().WaitForMainDialogTransition(interactionAnchor))
            {
                yield return t;
            }
            
            yield return CustomTutorialStep.Create(() =>
            {
                GetMainDialog().SetScrollable(false);
            });
            
            var openQuestMapSlot = MainMenuTutorialStartQuest.GetOpenQuestMapSlot();

            // Same completion predicate and interaction callback as the first quest sequence, with
            // different hint keys. SetContextConfigCallback's result is what gets yielded.
            yield return new GuidedUiTutorialStep(uiPanelPrefab,
                "tutorial_startquest2_hint1_title", "tutorial_startquest2_hint1_text",
                openQuestContextPrefab, null,
                () => IsQuestPanelOpen() || !openQuestMapSlot.HasActiveMapReward(),
                () =>
                {
                    GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor, true);
                })
                .SetContextConfigCallback(instance =>
                {
                    ((MapSlotTutorialContextPanel) instance).SlotId = (int) openQuestMapSlot.MapSlotDefinition.Id;
                });

            // Unlike MainMenuTutorialStartQuest, the finish is reported before scrolling is turned
            // back on.
            yield return new NotifyFinishedTutorialStep();
            
            yield return CustomTutorialStep.Create(() =>
            {
                GetMainDialog().SetScrollable(true);
            });
        }

        /// <summary>
        /// Checked in order: unlocked spells skip it. Then a last QUEST slot whose TimeLeft is not
        /// -1, or whose id differs from mapSlotDefinition, skips it. For example, configured id 3
        /// and a slot with id 2 at -1 is skipped. Without a QUEST slot, the QuestFinished stat
        /// decides.
        /// </summary>
        public override bool CanBeSkipped()
        {
            if (MainMenuTutorialDeckbuild.HasHeroUnlockedSpells())
            {
                return true;
            }
            
            var openQuestMapSlot = MainMenuTutorialStartQuest.GetOpenQuestMapSlot();
            if (openQuestMapSlot != null && openQuestMapSlot.ActiveMapReward != null)
            {
                if (openQuestMapSlot.ActiveMapReward.TimeLeft != -1 ||
                    openQuestMapSlot.MapSlotDefinition.Id != mapSlotDefinition.Id)
                {
                    return true;
                }
            }
            
            var user = GlobalContext.GetModel<IGameState>().User;
            var openQuestSlot = user.PublicProfile.GetStat(global::_SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers.EPlayerStatTypes.QuestFinished);
            return openQuestSlot.Score >= 2;
        }

        /// <summary>
        /// Same condition as MainMenuTutorialStartQuest.IsReadyToStart, so both are ready in the
        /// same state and only their skip rules tell them apart.
        /// </summary>
        public override bool IsReadyToStart()
        {
            var mapSlot = MainMenuTutorialStartQuest.GetOpenQuestMapSlot();
            if (mapSlot != null && mapSlot.ActiveMapReward != null && mapSlot.ActiveMapReward.TimeLeft == -1)
            {
                return true;
            }

            return false;
        }

        private bool IsQuestPanelOpen()
        {
            return GetQuestDialog() != null;
        }

        /// <summary>
        /// Null whenever another dialog is in front of the quest details dialog.
        /// </summary>
        private static QuestDetailsDialog GetQuestDialog()
        {
            return GlobalContext.GetService<DialogControllerService>().Controller.GetForegroundDialog() as QuestDetailsDialog;
        }

        private static MainDialog GetMainDialog()
        {
            return GlobalContext.GetService<DialogControllerService>().Controller.GetDialog<MainDialog>();
        }

    }
}
