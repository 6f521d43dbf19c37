/*
 * Sets up the game's core services, models and signal-to-command bindings through the binder in
 * one Bind call. Several steps share an instance: the game-load model goes to the reload command,
 * the match configuration model goes to two commands, the application state goes to the background
 * command, and one PlayerPrefs store serves as both storage reader and writer. Stored game options
 * set the log level, remote logging and graphics quality at bind time. The first user load can
 * then replace the logging settings with values from the player's profile. Order matters wherever
 * a value read or a command bound above is used further down.
 */
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Common.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Core.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.Events;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.GameLoading.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Commands;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.Features.Options;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Social.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tracking;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Services;
using Assets._SuperSpellSaga.Scripts.Network;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Persistence.api;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityUtilities.Communication.Signals.api;
using UnityUtilities.Coroutines.impl;
using UnityUtilities.Persistence.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.Common
{
	/// <summary>
	/// Registered as an IConfigEntry, and all of its work happens in Bind.
	/// </summary>
	public class CoreConfig : IConfigEntry
	{
		public void Bind(IBinder binder)
		{
			binder.BindService(new SystemService());
			binder.BindService(new ErrorService());

			// The command instance is kept alive only by this event delegate and is not registered
			// with the binder.
			Application.lowMemory +=
				new LowMemoryWarningCommand().Execute;

			var gameLoadModel = new GameLoadModel();
			binder.BindModel<IGameLoadModel>(gameLoadModel);
			binder.BindService(new CameraService());

			binder.BindService(new FeatureService());
			var leaderboardModel = new LeaderboardModel();
			binder.BindModel(leaderboardModel);

			// One command instance handles both an explicit reload and a return from background,
			// so both paths use the same game-load model.
			var reloadGameCommand = new ReloadGameCommand(gameLoadModel);
			binder.SignalBinder.BindCommand(GlobalContext.GetSignal<ReloadGameSignal>(), reloadGameCommand);
			binder.SignalBinder.BindCommand(GlobalContext.GetSignal<GameFromBackgroundSignal>(), reloadGameCommand);

			binder.SignalBinder.BindCommand(GlobalContext.GetSignal<UpdateDefaultPlayerNameSignal>(),
				new UpdateDefaultPlayerNameCommand());

			// The same model instance is given to ConfigureMatchCommand and SetMatchIdCommand, so
			// both commands act on one shared match configuration.
			var matchConfigurationModel = new MatchConfigurationModel();
			binder.BindModel<IMatchConfigurationModel>(matchConfigurationModel);

			var configureMatchCommand = new ConfigureMatchCommand(matchConfigurationModel);
			binder.SignalBinder.BindCommand(GlobalContext.GetSignal<ConfigureMatchSignal>(), configureMatchCommand);

			binder.SignalBinder.BindCommand(GlobalContext.GetSignal<SetMatchIdSignal>(),
				new SetMatchIdCommand(matchConfigurationModel));

			binder.SignalBinder.BindCommand(GlobalContext.GetSignal<LoadMatchSignal>(),
				new LoadMatchCommand());

			binder.BindService(new CoroutineService());
			binder.BindService(new RandomGenerator("GameRandomizer"));
			binder.BindService(new TimerService());
			binder.BindService(new RealtimeTimerService());
			binder.BindService(new ActivityIndicatorService());
			binder.BindService(new NetworkService());

			binder.BindService(new DialogControllerService());

			// Init runs before the service is bound, so anything that resolves it from the binder
			// gets an initialised instance.
			TrackingService trackingService = new TrackingService();
			trackingService.Init();

			binder.BindService(trackingService);

			// One instance is bound under both interfaces, so reads and writes go through the same
			// PlayerPrefs-backed object.
			UnityPlayerPrefsService storageService = new UnityPlayerPrefsService();
			binder.BindService<ILocalStorageReader>(storageService);
			binder.BindService<ILocalStorageWriter>(storageService);

			// This must come before the log and quality lines below, which read their starting
			// values from it.
			GameOptionsService gameOptionsService = new GameOptionsService("gameOptions");
			binder.BindService(gameOptionsService);

			// The level is stored as an int; when the key is missing, the default is
			// LogManager.DefaultLogLevel cast to int, and the result is cast back to
			// EGalbezoLogType.
			LogManager.UpdateLogLevel((EGalbezoLogType)gameOptionsService.GetOption("userLogLevel", (int)LogManager.DefaultLogLevel));
			LogManager.EnablePapertrailLogger(gameOptionsService.GetOption("papertrailLogEnabled", false));

			binder.SignalBinder.BindCommand(GlobalContext.GetSignal<ChangeQualitySignal>(), new ChangeQualityCommand());

			// When no value is stored, quality starts as low (false).
			bool isQualityHigh = gameOptionsService.GetOption("qualityLevel", false);

			// The command is bound two lines above, so this dispatch applies the stored quality
			// level straight away.
			GlobalContext.GetSignal<ChangeQualitySignal>().Dispatch(isQualityHigh);

			binder.BindService(new PlayerIdGenerator());
			binder.BindService(new SpellCalculationService());
			binder.BindService(new SpellRewardService());
			binder.BindService(new SharingService());
			binder.BindService(new GameEventService());
			binder.SignalBinder.BindCommand(GlobalContext.GetSignal<UpgradeSpellSignal>(), new UpgradeSpellCommand());

			// The same state instance is given to GameInBackgroundCommand below, so pause changes
			// update the model that others read through IApplicationState.
			ApplicationState applicationState = new ApplicationState();
			binder.BindModel<IApplicationState>(applicationState);

			var gameInBackgorundCmd = new GameInBackgroundCommand(applicationState);
			binder.SignalBinder.BindCommand(GlobalContext.GetSignal<ApplicationPauseChangedSignal>(),
				gameInBackgorundCmd);
			binder.SignalBinder.BindCommand(GlobalContext.GetSignal<ScheduleRewardMapTransitionSignal>(),
				new ScheduleRewardMapTransitionCommand());
			binder.SignalBinder.BindCommand(GlobalContext.GetSignal<ScheduleMapTransitionSignal>(), new ScheduleMapTransitionCommand());

			binder.BindService(new InputService());
			binder.BindService(new MenuActionService());
			GlobalAchievementService globalAchievementService = new GlobalAchievementService();

			// Ten stat types are blocked before the service is bound, and each call passes this
			// CoreConfig instance as the second argument.
			globalAchievementService.BlockAchievementType(EPlayerStatTypes.MatchWon, this);
			globalAchievementService.BlockAchievementType(EPlayerStatTypes.QuestFinished, this);
			globalAchievementService.BlockAchievementType(EPlayerStatTypes.SpellLevelReached, this);
			globalAchievementService.BlockAchievementType(EPlayerStatTypes.HeroLevelReached, this);
			globalAchievementService.BlockAchievementType(EPlayerStatTypes.SpellsUnlocked, this);
			globalAchievementService.BlockAchievementType(EPlayerStatTypes.HeroRankReached, this);
			globalAchievementService.BlockAchievementType(EPlayerStatTypes.HeroUnlocked, this);
			globalAchievementService.BlockAchievementType(EPlayerStatTypes.AreaUnlocked, this);
			globalAchievementService.BlockAchievementType(EPlayerStatTypes.EndgameProgress, this);
			globalAchievementService.BlockAchievementType(EPlayerStatTypes.SpellUpgraded, this);

			binder.BindService(globalAchievementService);

			// Both listeners run later than the option reads above, so on user load the profile's
			// log level and remote-log flag replace the values taken from game options.
			GlobalContext.GetSignal<UserLoadedSignal>()
				.AddListenerOnce((profile) =>
				{
					LogManager.UpdateLogLevel(profile.LogLevel);
				});

			GlobalContext.GetSignal<UserLoadedSignal>()
				.AddListenerOnce((profile) =>
				{
					LogManager.EnablePapertrailLogger(profile.IsPapertrailLogEnabled);
				});

			binder.BindService(new EventService());
			binder.BindService(new RewardService());
		}
	}
}
