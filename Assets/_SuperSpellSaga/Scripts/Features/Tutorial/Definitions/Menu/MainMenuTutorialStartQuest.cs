/*
 * Walks the player through one quest slot: open its panel, assign a hero, start the quest, collect
 * the reward, then report the sequence finished. Main dialog scrolling is turned off at the start
 * and back on before the finish. One anchor object ties the initial transition wait to the later
 * call that re-enables main dialog interaction. Step completion is polled through predicates that
 * inspect the foreground dialog. The static GetOpenQuestMapSlot, which picks the last QUEST slot,
 * is also used by MainMenuTutorialStartQuest2.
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
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Map.VO;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Dialogs.Quest;
using Assets._SuperSpellSaga.Scripts.UISystem.UIPanels;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Network = Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.src.Network;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName="Tutorial_",menuName="SuperSpellSaga/Tutorial/Menu/02 StartQuest")]
    public class MainMenuTutorialStartQuest : AMainMenuTutorialSequenceDefinition
    {
        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))]
        private string uiPanelPrefab;
        [SerializeField]
        private DialogueTutorialStep openingDialogue;
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string assignHeroContextPrefab;
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string startQuestContextPrefab;
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string collectRewardContextPrefab;
        [SerializeField, AssetPath(typeof(MapSlotTutorialContextPanel))]
        private string openQuestContextPrefab;

        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            // A new anchor is made for each run. The same instance goes to
            // WaitForMainDialogTransition and to SetMainDialogInteraction, so both calls refer to
            // this run.
            var interactionAnchor = new object();
            
            foreach (var t in GlobalContext.GetService<TutorialService>().WaitForMainDialogTransition(interactionAnchor))
            {
                yield return t;
            }
            
            yield return CustomTutorialStep.Create(() =>
            {
                GetMainDialog().SetScrollable(false);
            });
            
            // Read after the transition wait. The lambdas below capture this slot instance.
            var openQuestMapSlot = GetOpenQuestMapSlot();

            // IsReadyToStart requires TimeLeft -1, so the opening dialogue normally plays, but the
            // value is read again at this point.
            if (openQuestMapSlot.ActiveMapReward.TimeLeft < 0)
            {
                yield return openingDialogue;
            }
            
            var shortInputDelay = 0.1f;
            
            // Done when the quest panel is in front or the slot no longer has a reward. The lambda
            // after the predicate re-enables main dialog interaction for the anchor.
            var openQuestStep = new GuidedUiTutorialStep(uiPanelPrefab,
                "tutorial_startquest_hint1_title", "tutorial_startquest_hint1_text",
                openQuestContextPrefab, null,
                () => IsQuestPanelOpen() || !openQuestMapSlot.HasActiveMapReward(),
                () =>
                {
                    GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor, true);
                });
            // The context panel gets the slot's definition id as an int.
            openQuestStep.SetContextConfigCallback(instance =>
            {
                ((MapSlotTutorialContextPanel) instance).SlotId = (int) openQuestMapSlot.MapSlotDefinition.Id;
            });
            yield return openQuestStep;

            // Evaluated only after the open-quest step completes, so it reflects the slot's state
            // at that time.
            if (openQuestMapSlot.ActiveMapReward.TimeLeft < 0)
            {
                // Completes when the foreground QuestDetailsDialog reports that it is ready to
                // start.
                yield return new GuidedUiTutorialStep(uiPanelPrefab,
                    "tutorial_startquest_hint2_title", "tutorial_startquest_hint2_text",
                    assignHeroContextPrefab, null, IsHeroAssignedToQuest)
                    .SetInputDelay(shortInputDelay);
                
                // No title or text. Completes when the dialog reports that the quest has started.
                yield return new GuidedUiTutorialStep(uiPanelPrefab, null, null,
                    startQuestContextPrefab, null, IsQuestStarted, null,null,
                    () => !IsQuestPanelOpen());
            }

            // The collect step is shown whatever the time left: a reward that is ready (TimeLeft 0)
            // is collected from the quest panel too.
            yield return new GuidedUiTutorialStep(uiPanelPrefab,
                "tutorial_startquest_hint3_title", "tutorial_startquest_hint3_text",
                collectRewardContextPrefab, null, IsQuestCollected, null, null,
                () => !IsQuestPanelOpen())
                .SetInputDelay(shortInputDelay);

            yield return CustomTutorialStep.Create(() =>
            {
                GetMainDialog().SetScrollable(true);
            });
            
            // Here the finish is reported after scrolling is restored.
            yield return new NotifyFinishedTutorialStep();
        }

        /// <summary>
        /// Looks the slot up again on each call and returns the id of the last QUEST slot.
        /// </summary>
        private ObscuredInt GetQuestSlotId()
        {
            var mapslot = GetOpenQuestMapSlot();
            
            return mapslot.MapSlotDefinition.Id;
        }
        
        public static MainDialog GetMainDialog()
        {
            return GlobalContext.GetService<DialogControllerService>().Controller.GetDialog<MainDialog>();
        }
        
        private bool IsQuestPanelOpen()
        {
            return GetQuestDialog() != null;
        }

        /// <summary>
        /// Yields null whenever anything other than a QuestDetailsDialog is in the foreground.
        /// </summary>
        private static QuestDetailsDialog GetQuestDialog()
        {
            return GlobalContext.GetService<DialogControllerService>().Controller.GetForegroundDialog() as QuestDetailsDialog;
        }
        
        private bool IsHeroAssignedToQuest()
        {
            var dialog = GetQuestDialog();
            return dialog != null && dialog.IsQuestReadyToStart();
        }
        private bool IsQuestStarted()
        {
            var dialog = GetQuestDialog();
            return dialog != null && dialog.IsQuestStarted();
        }
        
        /// <summary>
        /// True only while the panel is in front, the quest is started and the panel has not gone.
        /// </summary>
        private bool IsQuestCollectButtonOpen()
        {
            return IsQuestPanelOpen() && IsQuestStarted() && !IsQuestCollected();
        }

        /// <summary>
        /// It checks only that the quest panel is no longer in front, so closing the panel by any
        /// means also counts.
        /// </summary>
        private bool IsQuestCollected()
        {
            return  GetQuestDialog() == null;
        }

        /// <summary>
        /// Skippable once the QuestFinished stat reaches 2, or when MainMenuTutorialUpgradeSpell
        /// reports that a spell can be upgraded.
        /// </summary>
        public override bool CanBeSkipped()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            var openQuestSlot = user.PublicProfile.GetStat(global::_SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers.EPlayerStatTypes.QuestFinished);
            return openQuestSlot.Score >= 2 || MainMenuTutorialUpgradeSpell.CanUpgradeSpell();
        }

        public override bool IsReadyToStart()
        {
            var mapSlot = GetOpenQuestMapSlot();
            if (mapSlot != null && mapSlot.ActiveMapReward != null && mapSlot.ActiveMapReward.TimeLeft == -1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every match overwrites openSlot, so the last QUEST slot in MapSlots order wins. For
        /// slots A(quest), B(none), C(quest), C is returned. With no QUEST slot the result is null.
        /// </summary>
        public static MapSlot GetOpenQuestMapSlot()
        {
            MapSlot openSlot = null;

            var profile = GlobalContext.GetModel<IGameState>().User;
            foreach (var slot in profile.MapSlots)
            {
                if (slot.ActiveMapReward != null && slot.ActiveMapReward.RewardDefinition.ConditionType == EConditionType.QUEST)
                {
                    openSlot = slot;
                }
            }

            return openSlot;
        }
    }
}
