/*
 * Turns taps on the map's world view into game actions. Ranked heroes open a player profile, and
 * the boss opens the boss widget or shows a "locked" toast. Map slots are routed by whether they
 * hold an active reward, by that reward's state and by its condition type. Quest rewards open a
 * details dialog; other finished rewards go to one of three collect paths. Each collect path
 * pauses automatic profile updates through the notifier and anchor, briefly borrows the slot's
 * widget to play its collect visuals, and starts the collection promise for a rewards dialog or an
 * ad presenter.
 */
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.RewardIntros;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Quests;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Services;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Galbezo.Scripts.Logger;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using RSG;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Controllers
{
    public class AreaWorldInteractionController : IAreaWorldInputAdapter
    {
        /// <summary>
        /// Optional; while it is null, PlayClickSound stays silent.
        /// </summary>
        public AAudioProvider ClickAudioProvider { get; set; }

        private readonly PlayerProfileUpdateNotifier updateNotifier;
        /// <summary>
        /// Opaque key handed to DisableAutomaticUpdate on every collect path; this class never
        /// re-enables updates with it.
        /// </summary>
        private readonly object updateAnchor;
        private readonly MapTabPanel widget;
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AreaWorldInteractionController));

        public AreaWorldInteractionController(PlayerProfileUpdateNotifier updateNotifier, object updateAnchor, MapTabPanel widget)
        {
            this.updateNotifier = updateNotifier;
            this.updateAnchor = updateAnchor;
            this.widget = widget;
        }

        public void OnStageClicked(StageDefinition stage)
        {
        }

        public void OnRankedHeroClicked(MapRankedHeroComponent hero)
        {
            PlayClickSound();
            // Opens the tapped hero's profile by its score tag, on the stats tab.
            GlobalContext.GetSignal<ShowPlayerProfileSignal>()
                .Dispatch(hero.Score.Tag, EPlayerProfileTabs.PlayerStats);
        }

        public void OnBossClicked(AreaDefinition area)
        {
            PlayClickSound();
            
            var profile = GlobalContext.GetModel<IGameState>().User;
            // The boss fight opens only for the player's current area, and only when the profile
            // reports it is ready for the boss.
            if (profile.AreaDefinitionId.Value == (int) area.Id && profile.IsReadyForAreaBossFight())
            {
                widget.AreaBossWidget.Show(false);
            }
            else
            {
                // Progress order decides the toast: with the current area at index 2, tapping an
                // area at index 2 or 3 shows "locked", while an area at index 1 gets only the
                // click sound.
                var areaProgressIndex = GlobalContext.GetService<MapProgressService>().GetCurrentAreaIndex();
                var areaIndex = GlobalContext.GetService<MapProgressService>().GetAreaIndex((int) area.Id);
                if (areaIndex >= areaProgressIndex)
                {
                    var toast = new ToastVO(new Localization.Entities.LocalizedText("label_areaBoss_locked"));
                    GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toast);
                }
            }
        }

        public void OnSlotClicked(MapSlotDefinition definition)
        {
            var profile = GlobalContext.GetModel<IGameState>().User;
            // Matched by definition reference equality; null when the profile holds no slot for
            // this definition.
            var slot = GlobalContext.GetModel<IGameState>().User.MapSlots
                .Find(inList => inList.MapSlotDefinition == definition);
            PlayClickSound();

            // A slot that is missing and a slot with no active reward are handled the same way, as
            // empty.
            if (slot == null || !slot.HasActiveMapReward())
            {
                OnEmptySlotClicked(profile, definition);
            }
            else
            {
                var slotReward = slot.ActiveMapReward;
                LOGGER.LogInfo("User clicked on Reward: {0} from MapSlot: {1}",
                    () => slotReward.RewardDefinition.Id.ToString(), () => slotReward.Owner.Id);
                OnFilledSlotClicked(slot);
            }
        }

        private void OnEmptySlotClicked(User profile, MapSlotDefinition definition)
        {
            // Only slots that carry an unlock reward and lie ahead of the player's current area
            // and stage give feedback; other empty slots ignore the tap.
            if (definition.UnlockReward != null &&
                GlobalContext.GetService<MapProgressService>().IsFutureSlot(profile.AreaDefinitionId.Value, profile.StageDefinitionId.Value, (int) definition.Id))
            {
                var toast = new ToastVO(new Localization.Entities.LocalizedText("label_stageUnlockReward_locked"));
                GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toast);
            }
        }

        private void OnFilledSlotClicked(MapSlot slot)
        {
            // States other than these three fall through with no action.
            var rewardState = slot.ActiveMapReward.GetState();
            if (rewardState == MapReward.ERewardStates.Finished)
            {
                OnFinishedSlotClicked(slot);
            }
            else if (rewardState == MapReward.ERewardStates.Running)
            {
                OnRunningSlotClicked(slot);
            }
            else if (rewardState == MapReward.ERewardStates.NotStarted)
            {
                OnNotStartedSlotClicked(slot);
            }
        }

        private void OnRunningSlotClicked(MapSlot slot)
        {
            // Only quest rewards react while running; other condition types ignore the tap until
            // finished.
            var conditionType = slot.ActiveMapReward.RewardDefinition.ConditionType;
            if (conditionType == EConditionType.QUEST)
            {
                var context = new QuestDetailsDialogContext(slot.ActiveMapReward);
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<QuestDetailsDialog>(context);
            }
        }

        private void OnNotStartedSlotClicked(MapSlot slot)
        {
            var conditionType = slot.ActiveMapReward.RewardDefinition.ConditionType;
            if (conditionType == EConditionType.QUEST)
            {
                var context = new QuestDetailsDialogContext(slot.ActiveMapReward);
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<QuestDetailsDialog>(context);
            }
        }

        private void OnFinishedSlotClicked(MapSlot slot)
        {
            var conditionType = slot.ActiveMapReward.RewardDefinition.ConditionType;
            // Finished rewards branch by condition type; any type not listed here does nothing.
            if (conditionType == EConditionType.NONE)
            {
                CollectMapReward(slot, new RewardIntroSetup(EConditionType.NONE));
            }
            else if (conditionType == EConditionType.QUEST)
            {
                var context = new QuestDetailsDialogContext(slot.ActiveMapReward);
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<QuestDetailsDialog>(context);
            }
            else if (conditionType == EConditionType.AD_REWARD_CHEST)
            {
                CollectAdChest(slot);
            }
            else if (conditionType == EConditionType.SEASON_END_REWARD)
            {
                CollectSeasonEndReward(slot);
            }
        }

        private void CollectSeasonEndReward(MapSlot slot)
        {
            var slotReward = slot.ActiveMapReward;

            // Paused before any request is sent, so the pause also holds while the event info is
            // fetched from the backend.
            updateNotifier.DisableAutomaticUpdate(updateAnchor);

            var profile = GlobalContext.GetModel<IGameState>().User;
            var seasonResult = profile.Score.SeasonResults
                .Find(season => season.SeasonId == slotReward.SeasonId);

            // A missing result is only logged; collection still goes ahead, just without the
            // season intro.
            if (seasonResult == null)
            {
                LOGGER.LogWarning("No SeasonResult found! PID=" + profile.PlayerId +
                                  ", SID=" + slotReward.SeasonId +
                                  "! This happens if a user did not collect his reward within 12 seasons.");
            }

            // Read as an int up front so the deferred callback below needs only the id, not the
            // slot.
            var slotDefinitionId = (int) slot.MapSlotDefinition.Id;
            
            // Uses the locally known event when available, otherwise fetches it; both branches end
            // in the same handler.
            if (GlobalContext.GetService<GameEventService>().Events.TryGet(slotReward.SeasonId, out var gameEvent))
            {
                OnSeasonEndRewardCollectable(slotDefinitionId, gameEvent, seasonResult, slotReward);
            }
            else
            {
                GetEventInfoRequest.SendRequest(slotReward.SeasonId, true)
                    .Then(backendEvent => OnSeasonEndRewardCollectable(slotDefinitionId, backendEvent,
                                                                       seasonResult, slotReward));
            }
        }

        private void OnSeasonEndRewardCollectable(int slotDefinitionId,
                                                  GameEvent gameEvent, SeasonResult result, MapReward slotReward)
        {
            // Access is held only while CollectMapReward runs the widget's collect visuals, then
            // released right after the dialog is dispatched.
            var slotWidget = widget.WorldWidget.WorldLookUp.GetSlot(slotDefinitionId)
                .WidgetAccessor.GetAccess(this);
            var context = new RewardsDialogContext();
            context.RewardPromise = CollectMapReward(slotWidget, slotReward);
            // Without a season result, the dialog receives only the reward promise and no intro.
            if (result != null)
            {
                context.IntroSetup = new SeasonRewardIntroSetup(result, slotReward.RewardDefinition, gameEvent);
            }

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(context);
            widget.WorldWidget.WorldLookUp.GetSlot(slotDefinitionId)
                .WidgetAccessor.ReleaseAccess(this);
        }

        private void CollectAdChest(MapSlot slot)
        {
            var slotIndex = (int) slot.MapSlotDefinition.Id;
            var slotReward = slot.ActiveMapReward;
            var slotWidget = widget.WorldWidget.WorldLookUp.GetSlot(slotIndex)
                .WidgetAccessor.GetAccess(this);
       
            updateNotifier.DisableAutomaticUpdate(updateAnchor);
            
            // With an ad required, collection starts only when the presenter invokes its callback,
            // and no rewards dialog is opened here. Otherwise the reward is collected at once and
            // shown in a dialog.
            if (GlobalContext.GetService<AdService>().IsAdWatchingRequired())
            {
                var rewardPresenter = new Features.Ads.Entities.AdRewardPresenter(IronSourceSdk.AdPlacementId.main_menu,
                    () => CollectMapReward(slotWidget, slotReward));
                rewardPresenter.Start();
            }
            else
            {
                var context = new RewardsDialogContext();
                context.RewardPromise = CollectMapReward(slotWidget, slotReward);
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(context);
            }
            
            // Released before an ad callback may run; by then the lambda still holds the widget
            // reference obtained above.
            widget.WorldWidget.WorldLookUp.GetSlot(slotIndex)
                .WidgetAccessor.ReleaseAccess(this);
        }

        private void CollectMapReward(MapSlot slot, IRewardIntroSetup introSetup)
        {
            var slotIndex = (int) slot.MapSlotDefinition.Id;
            var slotReward = slot.ActiveMapReward;
            var slotWidget = widget.WorldWidget.WorldLookUp.GetSlot(slotIndex)
                .WidgetAccessor.GetAccess(this);

            // Paused before the collect request starts, so profile updates do not redraw the map
            // while the rewards dialog is pending.
            updateNotifier.DisableAutomaticUpdate(updateAnchor);

            LOGGER.LogDebug("Quest reward requested");
            var context = new RewardsDialogContext();
            context.IntroSetup = introSetup;
            context.RewardPromise = CollectMapReward(slotWidget, slotReward);
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(context);

            widget.WorldWidget.WorldLookUp.GetSlot(slotIndex)
                .WidgetAccessor.ReleaseAccess(this);
        }

        /// <summary>
        /// Shared by all collect paths. It disables the slot and plays its collect visuals when a
        /// widget exists, then always requests the reward from MapRewardService and returns that
        /// promise.
        /// </summary>
        private IPromise<Reward> CollectMapReward(MapSlotWidget slotWidget, MapReward slotReward)
        {
            // A null widget skips only the visuals; the reward is still requested.
            if (slotWidget != null)
            {
                slotWidget.SetInteractable(false);
                slotWidget.Collect();
            }

            return GlobalContext.GetService<MapRewardService>()
                .CollectMapReward(slotReward, false);
        }

        private void PlayClickSound()
        {
            if (ClickAudioProvider != null)
            {
                GlobalContext.GetService<AudioPlayerService>()
                    .PlaySound(ClickAudioProvider.GetAudioClip(), EAudioCategory.Effect, false);
            }
        }
    }
}
