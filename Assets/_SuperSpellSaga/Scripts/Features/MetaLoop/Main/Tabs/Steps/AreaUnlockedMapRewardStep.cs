/*
 * Plays the map sequence for finishing an area and moving on to the next one. The previous area's
 * boss damage bar fills to full and the boss is marked finished. Then the area unlock dialog
 * opens, and the map is moved to the new area while it is open. Once the dialog closes, the new
 * stage's unlock animation plays. StartStep runs all of this as one coroutine, and UpdateStep only
 * reports the state field that the coroutine sets to Finished at its end. The dialog's IListener
 * callbacks move dialogState from None to Idle to Hidden, and the coroutine polls that field to
 * know when to go on.
 */
using System;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AreaUnlock;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Coroutines.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Steps
{
    public class AreaUnlockedMapRewardStep : ISequenceStep, AreaUnlockDialog.IListener
    {
        private readonly ICoroutineHandler coroutineHandler;
        private readonly Config config;
        private readonly Data data;

        /// <summary>
        /// Written only by StartStep (Running) and the end of Execute (Finished); UpdateStep just
        /// returns it.
        /// </summary>
        private EStepStates state;
        private Coroutine    routine;

        /// <summary>
        /// Shared between the coroutine, which polls it, and the dialog callbacks, which set it.
        /// </summary>
        private EDialogStates dialogState;

        /// <summary>
        /// When the new area is endgame, the HUD is set up as non-endgame here and switched to
        /// endgame by Execute only after the unlock dialog is fully shown.
        /// </summary>
        public AreaUnlockedMapRewardStep(ICoroutineHandler coroutineHandler, Config config, Data data)
        {
            this.coroutineHandler = coroutineHandler;
            this.config = config;
            this.data = data;

            var gameDatabase = GlobalContext.GetModel<GameDatabaseModel>();
            var newAreaDefinition = gameDatabase.Database.GetAreaDefinition(data.NewArea);
            if (newAreaDefinition.IsEndgame())
            {
                config.MapTabPanel.SetupHud(isEndgame: false);
            }
        }

        public void StartStep()
        {
            state = EStepStates.Running;
            // Reset before the coroutine starts, so an Idle or Hidden value left from an earlier
            // run cannot let the dialog waits pass at once.
            dialogState = EDialogStates.None;
            routine = coroutineHandler.StartCoroutine(Execute());
        }

        private IEnumerator Execute()
        {
            var gameDatabase = GlobalContext.GetModel<GameDatabaseModel>();
            var newAreaDefinition = gameDatabase.Database.GetAreaDefinition(data.NewArea);

            // The quest count shown during the boss animation belongs to the previous area; it is
            // switched to the new area once the dialog is shown.
            config.MapTabPanel.SetCollectableQuestCount(GlobalContext.GetService<QuestService>().GetCollectableQuestCount(data.PreviousArea));

            // Show boss damage anim
            var bossComponent = config.MapTabPanel.WorldWidget.WorldLookUp.GetBoss(data.PreviousArea);
            // When no boss widget is returned, the damage animation and the BossFinishDuration
            // wait are both skipped, but access is still released below.
            var bossWidget    = bossComponent.WidgetAccessor.GetAccess(this);
            if (bossWidget != null)
            {
                // Damage rises from PreviousBossDamage toward 1 by elapsed time; with
                // PreviousBossDamage 0.4 and DamageLerpDuration 2, after one second t is 0.5 and
                // the bar shows 0.7.
                for (float duration = 0; duration <= config.DamageLerpDuration; duration += Time.deltaTime)
                {
                    bossWidget.SetBossDamage(Mathf.Lerp(data.PreviousBossDamage, 1, (duration / config.DamageLerpDuration)));
                    yield return null;
                }

                // The loop stops once elapsed time passes the duration, so the last value written
                // inside it can fall short of 1; this writes the exact end value.
                bossWidget.SetBossDamage(1);
                // The boss is put in Active, given one frame, then moved to Finished, so the two
                // state changes land on separate frames; BossFinishDuration then holds the
                // sequence while the finish shows.
                bossWidget.SetState(EMapBossStates.Active, true);

                yield return null;

                bossWidget.SetState(EMapBossStates.Finished, false);
                yield return new WaitForSeconds(config.BossFinishDuration);
            }

            bossComponent.WidgetAccessor.ReleaseAccess(this);

            // Show unlock dialog
            var context = new AreaUnlockDialogContext
                          {
                                  UnlockedAreaId = data.NewArea,
                                  Listener = this,
                          };
            // This step is the dialog's listener, so its OnFullyShown and OnClosed drive the two
            // waits below.
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<AreaUnlockDialog>(context);
            // Forces an achievement update for the EndgameProgress stat right after the dialog is
            // requested.
            GlobalContext.GetService<GlobalAchievementService>().ForceAchievementUpdate(global::_SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers.EPlayerStatTypes.EndgameProgress);

            // Wait for dialog to be fully shown
            while (dialogState != EDialogStates.Idle)
            {
                yield return null;
            }

            // These map updates run after the dialog is fully shown but before it closes.
            config.MapTabPanel.SetCollectableQuestCount(GlobalContext.GetService<QuestService>().GetCollectableQuestCount(data.NewArea));

            if (newAreaDefinition.IsEndgame())
            {
                config.MapTabPanel.SetupHud(isEndgame: true);
            }

            // Scroll to new position
            config.MapTabPanel.WorldWidget.Scroller.UpdateScrollArea((int)data.NewArea);
            // The scroll area is updated for the new area before the instant jump to the unlocked
            // stage.
            config.MapTabPanel.WorldWidget.Scroller.ScrollToStage(data.StageId, UISystem.Helpers.ScrollParams.Instant());
            
            // Wait for dialog to close
            while (dialogState != EDialogStates.Hidden)
            {
                yield return null;
            }
            
            // The area name banner changes only after the dialog has closed.
            config.MapTabPanel.UpdateAreaNameBanderole(newAreaDefinition);

            // Play unlock animation
            var stage       = config.MapTabPanel.WorldWidget.WorldLookUp.GetStage(data.StageId);
            var stageWidget = stage.WidgetAccessor.GetAccess(this);
            // Stage points are set before the unlock animation plays, and the widget is held until
            // FinishDelay has passed.
            stageWidget.SetCurrentStagePoints(data.StagePoints);
            stageWidget.PlayUnlockAnimation();
            yield return new WaitForSeconds(config.FinishDelay);
            stage.WidgetAccessor.ReleaseAccess(this);

            state = EStepStates.Finished;
        }

        void AreaUnlockDialog.IListener.OnFullyShown()
        {
            dialogState = EDialogStates.Idle;
        }

        void AreaUnlockDialog.IListener.OnClosed()
        {
            dialogState = EDialogStates.Hidden;
        }

        /// <summary>
        /// deltaTime is not used; all timing lives in the coroutine.
        /// </summary>
        public EStepStates UpdateStep(float deltaTime)
        {
            return state;
        }

        /// <summary>
        /// Returning false keeps the sequence waiting for the whole run, dialog included.
        /// </summary>
        public bool Skip()
        {
            // not skippable
            return false;
        }

        [Serializable]
        public class Config
        {
            public MapTabPanel MapTabPanel;

            /// <summary>
            /// Seconds to wait after the boss is set Finished.
            /// </summary>
            public float BossFinishDuration = 2.0f;
            /// <summary>
            /// Seconds the stage unlock animation is given before the step finishes.
            /// </summary>
            public float FinishDelay = 2.0f;
            /// <summary>
            /// Seconds for the damage bar to go from PreviousBossDamage to 1.
            /// </summary>
            public float DamageLerpDuration = 2.0f;
        }

        [Serializable]
        public class Data
        {
            /// <summary>
            /// Start value of the damage animation; the end value is always 1.
            /// </summary>
            public float PreviousBossDamage;
            public int PreviousArea;
            public int PreviousStage;
            public int NewArea;
            public float NewBossDamage;
            public int StageId;
            public int StagePoints;
        }

        /// <summary>
        /// None until the dialog reports, Idle once fully shown, Hidden once closed.
        /// </summary>
        private enum EDialogStates
        {
            None,
            Idle,
            Hidden
        }
    }
}
