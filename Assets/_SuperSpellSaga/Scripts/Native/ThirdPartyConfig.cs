/*
 * Registers the third-party integrations with the binder and wires push-notification commands to
 * game signals. Each plugin is constructed, has Init called, and is then bound as a service, so
 * anything resolving these services gets already initialized instances. Adjust is the one case
 * where the value returned by Init is what gets bound. The notification commands are bound to
 * quest, reward, friend-bonus, hero-key, spell-request and background/foreground signals, and
 * several signals receive more than one command.
 */
using Assets._SuperSpellSaga.Scripts.AdjustSDK;
using Assets._SuperSpellSaga.Scripts.AmplitudeSDK;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Commands;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Social.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.WinCountReward.Command;
using Assets._SuperSpellSaga.Scripts.Fabric;
using Assets._SuperSpellSaga.Scripts.Meta;
using Assets._SuperSpellSaga.Scripts.Meta.HeroKeys;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Command;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.WinCountReward.Commands;
using Assets._SuperSpellSaga.Scripts.Meta.WinCountReward.Signals;
using Assets._SuperSpellSaga.Scripts.Notifications;
using Assets._SuperSpellSaga.Scripts.Photon;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Native
{
    public class ThirdPartyConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            var photonService = new PhotonPlugin();
            photonService.Init();
            // Photon is bound under its concrete type, while notifications and game services are
            // bound under the INotificationService and IGameServices interfaces, so lookups must
            // use these exact types.
            binder.BindService<PhotonPlugin>(photonService);

            var utNotificationServices = new UTNotificationService();
            utNotificationServices.Init();
            binder.BindService<INotificationService>(utNotificationServices);

            // GameFromBackgroundSignal gets this command plus two removal commands further down,
            // so returning to the foreground runs all three.
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<GameFromBackgroundSignal>(), new ClearNotificationShadeCommand());

            
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<QuestStartedSignal>(), new AddPushNotification_QuestStartedCommand());
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<MapSlotRewardCollectedSignal>(), new RemovePushNotification_QuestFinishedCommand());
            // GameToBackgroundSignal also receives a second command below, so going to the
            // background runs both.
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<GameToBackgroundSignal>(), new AddPushNotification_QuestNotStarted());

            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<GameFromBackgroundSignal>(), new RemovePushNotification_QuestNotStarted());

            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<WinCountRewardCollectedSignal>(), new AddPushNotification_WinCountRewardCommand());
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<GameToBackgroundSignal>(), new AddPushNotification_DWCRReadyToCollect());

            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<GameFromBackgroundSignal>(), new RemovePushNotification_DWCRReadyToCollect());

            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<FriendBonusCollectedSignal>(), new AddPushNotification_CollectedFriendBonusCommand());
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<HeroKeysCollectedSignal>(), new AddPushNotification_HeroKeysReadyToCollect());

            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<IdleRewardCollectedSignal>(), new AddPushNotification_IdleRewardCollectedCommand());
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<SpellPointRequestStartedSignal>(), new AddPushNotification_SpellRequestAvailable());

            var gameServiceService = new UnityGameServicesPlugin();
            gameServiceService.Init();
            // UnityGameServicesPlugin is what this config binds as IGameServices; NativeService
            // and EditorGameServices implement the same interface.
            binder.BindService<IGameServices>(gameServiceService);

            // Bound after the game-services plugin is registered and initialized.
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<UpdateGameServicesIdSignal>(), new UpdateGooglePlayGamesIdCommand());

            var answersTrackingService = new AnswersTrackingService();
            answersTrackingService.Init();
            binder.BindService<AnswersTrackingService>(answersTrackingService);

            var amplitudePlugin = new AmplitudePlugin();
            amplitudePlugin.Init();

            binder.BindService<AmplitudePlugin>(amplitudePlugin);

            // Binding the result of Init compiles only because Init returns an AdjustPlugin,
            // unlike the other plugins, whose constructed instances are bound directly.
            var adjustPlugin = new AdjustPlugin().Init();
            binder.BindService<AdjustPlugin>(adjustPlugin);
        }
    }
}
