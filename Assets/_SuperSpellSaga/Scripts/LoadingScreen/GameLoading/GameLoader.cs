/*
 * Picks and starts the first destination after login: a shared replay, the tutorial or the menu.
 * StartLoading stores the observer and builds a GameLoadParameters with the new-user flag. On a
 * reload it goes straight to LoadGame; otherwise UrlManager first processes the start URL with the
 * same parameters. LoadGame gives a replay link priority, except for new users, who get a popup
 * and then the tutorial. A replay is requested by signal, and if ReplayLoadingFailedSignal fires,
 * the menu loads instead. Scene work is delegated to MenuGameLoader or TutorialGameLoader, which
 * report progress to the stored observer.
 */
using Assets._SuperSpellSaga.Scripts.Features.GameLoading.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Replays.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using UnityEngine;
using UnityUtilities.Common;
using ILogger = Galbezo.Scripts.Logger.IGalbezoLogger;
using Galbezo.Scripts.Logger;
using Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking;

namespace Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading
{
  /// <summary>
  /// Handles the overall loading of the game, switching between main scenes.
  /// </summary>
  public class GameLoader : MonoBehaviour, IService
  {
    private static ILogger LOGGER = LogManager.GetLogger(typeof(GameLoader));

    [SerializeField] private MenuGameLoader menuLoader;
    [SerializeField] private TutorialGameLoader tutorialLoader;

    private IGameLoadingObserver loadingObserver;
    private GameLoadParameters loadParameters;

    protected void OnDestroy()
    {
      GlobalContext.GetSignal<ReplayLoadingFailedSignal>().RemoveListener(OnShowReplayFailed);
    }

    public void StartLoading(User profile, IGameLoadingObserver loadingObserver)
    {
      LOGGER.LogInfo("Started game loading. Collecting parameters");
      this.loadingObserver = loadingObserver;
      loadParameters = new GameLoadParameters();
      // A user counts as new only if tutorial progress is below zero and the protected pref
      // "tutorial_level_index" does not hold int.MaxValue; if either condition fails, the menu
      // path is used.
      loadParameters.IsNewUser = profile.TutorialProgress.Value < 0 && CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("tutorial_level_index") < int.MaxValue;

      // On a reload the start URL is not processed, so ReplayLink stays null and only the tutorial
      // or menu can be chosen.
      if (GlobalContext.GetModel<IGameLoadModel>().IsReload)
      {
        LOGGER.LogInfo("Reload. Ignoring deep link.");
        LoadGame();
      }
      else
      {
        LOGGER.LogInfo("Loading start deep link");
        // LoadGame reads loadParameters only after this callback, so a ReplayLink set on it by the
        // start URL step decides the route.
        MonoBehaviourSingleton<UrlManager>.Instance.LoadGameStartUrl(OnStartUrlLoaded, loadParameters);
      }
    }

    private void OnStartUrlLoaded()
    {
      LoadGame();
    }

    private void LoadGame()
    {
      LOGGER.LogInfo("Loading game!");
      if (loadParameters.ReplayLink != null)
      {
        LOGGER.LogInfo("Replay found: {0}", loadParameters.ReplayLink);
        // A new user with a replay link never sees the replay: the popup's OK button leads to the
        // tutorial instead.
        if (loadParameters.IsNewUser)
        {
          LOGGER.LogWarning("Tutorial is running. Replay is skipped");
          ShowTutorialRunningPopup();
          return;
        }
        LOGGER.LogInfo("Load replay");
        // The failure listener is registered before dispatching, so a synchronous failure is still
        // caught; on success nothing here loads a scene, and the replay flow takes over.
        GlobalContext.GetSignal<ReplayLoadingFailedSignal>().AddListenerOnce(OnShowReplayFailed);
        GlobalContext.GetSignal<LoadAndShowReplaySignal>().Dispatch(loadParameters.ReplayLink);
        return;
      }

      if (loadParameters.IsNewUser)
      {
        LOGGER.LogInfo("Load tutorial");
        tutorialLoader.LoadTutorial(loadingObserver);
      }
      else
      {
        LOGGER.LogInfo("Load menu");
        menuLoader.LoadMenu(loadingObserver);
      }
    }

    /// <summary>
    /// Falls back to the menu with the same observer when the replay cannot be loaded; OnDestroy
    /// also removes this listener if the loader is destroyed first.
    /// </summary>
    private void OnShowReplayFailed()
    {
      GlobalContext.GetSignal<ReplayLoadingFailedSignal>().RemoveListener(OnShowReplayFailed);
      LOGGER.LogInfo("Replay loading failed. Load menu.");
      menuLoader.LoadMenu(loadingObserver);
    }

    private void ShowTutorialRunningPopup()
    {
      PopUpDialogContext context = new PopUpDialogContext();
      context.HeaderText = new LocalizedText("label_tutorialRunning_popUpHeader");
      context.MessageText = new LocalizedText("label_tutorialRunning_popUpDesc");
      context.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok, OnTutorialPopupClosed));
      GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
    }

    private void OnTutorialPopupClosed()
    {
      tutorialLoader.LoadTutorial(loadingObserver);
    }
  }
}
