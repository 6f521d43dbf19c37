/*
 * Drives the loading screen from its first frame to the hand-over to GameLoader, and acts as the
 * IGameLoadingObserver that the scene loaders report to. After one frame, StartLogin opens the
 * SceneLoadingDialog, starts shader prewarming (or marks it done when no asset is set) and asks
 * DeviceIdProvider to continue with ShowUserConsent. The chain then runs the user agreement, the
 * version check and local player data loading, raising the base progress to 5, 10 and 15.
 * CheckLoadingState runs from both OnShadersLoaded and OnPlayerProfileLoaded. It proceeds only
 * once shaders and profile are both ready, the game is not already loading and the account is not
 * banned. StartLoadingScene then sets progress to 50 and calls GameLoader.StartLoading.
 */
using System;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SceneLoading;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading;
using Assets._SuperSpellSaga.Scripts.LoadingScreen.UserConsent;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using ShaderVariantCollectionTools.Scripts;
using UnityEngine;
using ILogger = Galbezo.Scripts.Logger.IGalbezoLogger;

namespace Assets._SuperSpellSaga.Scripts.LoadingScreen
{
  public class LoadingScreenStart : MonoBehaviour, IGameLoadingObserver
  {
    private static ILogger LOGGER = LogManager.GetLogger(typeof(LoadingScreenStart));

    [SerializeField] private DialogController dialogController;
    [SerializeField] private GameLoader gameLoader;
    [SerializeField] private ShaderVariantCollectionsAsset shaderVariants;

    // A better way would be checking the shaders loading progress.
    private bool shaderLoadingFinished;
    private bool profileLoaded;
    private bool isLoadingGame;

    private User loadedProfile;

    private int currentLoadingProgress;

    /// <summary>
    /// The progress value at which scene loading begins; the scene loaders fill from here to 100
    /// via GetPreSceneLoadingProgress.
    /// </summary>
    private int preSceneLoadingProgress = 50;

    private SceneLoadingDialog loadingDialog;

    private void Awake()
    {
      isLoadingGame = false;

      Input.multiTouchEnabled = false;

      GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(OnPlayerProfileLoaded);
    }

    private IEnumerator Start()
    {
      yield return null;
      StartLogin();
    }

    private void StartLogin()
    {
      LOGGER.LogInfo("Starting login.");

      SceneLoadingDialogContext context = new SceneLoadingDialogContext();
      GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SceneLoadingDialog>(context);
      loadingDialog = dialogController.GetDialog<SceneLoadingDialog>();
      loadingDialog.ShowLoadingIndicator(false);
      loadingDialog.SetLoadingProgress(0, true);

      if (shaderVariants == null)
      {
        // No shader loading to do.
        shaderLoadingFinished = true;
        // With currentLoadingProgress still 0, this shows 1 because shaders count as finished.
        UpdateLoadingProgress();
      }
      else
      {
        StartCoroutine(shaderVariants.PrewarmCollection(OnShadersLoaded));
      }

      DeviceIdProvider.Provide(ShowUserConsent, 5f);
    }

    private void FetchAdvertisingId()
    {
      UpdateLoadingProgress(1);
    }

    private void UpdateLoadingProgress()
    {
      // Adds one step once shaders are done and the game is not yet loading: a base of 10 shows as
      // 11; after StartLoadingScene the exact value is shown.
      int progress = currentLoadingProgress;
      if (!isLoadingGame && shaderLoadingFinished)
      {
        progress++;
      }
      loadingDialog.SetLoadingProgress(progress);
    }

    private void UpdateLoadingProgress(int progress)
    {
      currentLoadingProgress = progress;
      UpdateLoadingProgress();
    }

    protected void OnDestroy()
    {
      GlobalContext.GetSignal<UserLoadedSignal>().RemoveListener(OnPlayerProfileLoaded);
      GlobalContext.GetSignal<UpdateLoadingProgressSignal>().RemoveListener(UpdateLoadingProgress);
    }

    private void ShowUserConsent()
    {
      UpdateLoadingProgress(5);

      new UserAgreementController(CheckVersion).RequestAgreement();
    }

    private void CheckVersion()
    {
      loadingDialog.ShowLoadingIndicator();

      UpdateLoadingProgress(10);
      CheckVersionRequest.SendRequest(false, OnVersionCheckFailed)
        .Then(() =>
        {
          LOGGER.LogInfo("Version {0} is valid.", Application.version);

          // From here other code can set the base progress by dispatching
          // UpdateLoadingProgressSignal; OnDestroy removes this listener.
          GlobalContext.GetSignal<UpdateLoadingProgressSignal>().AddListener(UpdateLoadingProgress);

          UpdateLoadingProgress(15);
          GlobalContext.GetSignal<LoadLocalPlayerDataSignal>().Dispatch();
        });
    }

    private void OnPlayerProfileLoaded(User profile)
    {
      // With shaders done, the +1 rule makes this show 50, the same as preSceneLoadingProgress.
      UpdateLoadingProgress(49);
      GlobalContext.GetSignal<UserLoadedSignal>().RemoveListener(OnPlayerProfileLoaded);
      LOGGER.LogInfo("Player profile loaded.");
      loadedProfile = profile;
      profileLoaded = true;
      CheckLoadingState();
    }

    private void ShowBannedPopUp()
    {
      PopUpDialogContext context = new PopUpDialogContext();
      context.HeaderText = new LocalizedText("label_header_bannedPopUp");
      context.MessageText = new LocalizedText("label_message_bannedPopUp");
      context.AddButton(new LocalizedText("label_contact_options"), () =>
      {
        GlobalContext.GetService<Support.SupportService>().ShowRequestList();
      });
      context.CloseAutomatically = false;
      GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
    }
    
    private void OnShadersLoaded()
    {
      LOGGER.LogInfo("Shader Variant Collection loaded.");
      shaderLoadingFinished = true;
      CheckLoadingState();
    }

    private void CheckLoadingState()
    {
      // isLoadingGame makes the game start happen at most once, even though both completion
      // handlers call this.
      if (isLoadingGame)
      {
        return;
      }

      if (!shaderLoadingFinished)
      {
        return;
      }

      if (!profileLoaded)
      {
        return;
      }

      // A banned account stops here: isLoadingGame stays false, the popup's button opens the
      // support request list, and CloseAutomatically=false keeps the popup open.
      if (loadedProfile.Account.Status == EAccountStatus.BANNED)
      {
        LOGGER.LogInfo("Player is banned!");
        ShowBannedPopUp();
        return;
      }

      StartLoadingScene();
    }

    private void StartLoadingScene()
    {
      isLoadingGame = true;
      loadingDialog.ShowLoadingIndicator(false);
      UpdateLoadingProgress(preSceneLoadingProgress);

      gameLoader.StartLoading(loadedProfile, this);
    }

    private void OnVersionCheckFailed(Exception exception)
    {
      // A 400 from the version check is tagged NeedToUpdate before the generic backend failure
      // signal is dispatched; other errors pass unchanged.
      if (exception is BackendException && ((BackendException)exception).HttpStatusCode == 400)
      {
        LOGGER.LogInfo("Version {0} is invalid.", Application.version);
        ((BackendException)exception).HttpErrorCode = EHttpErrorCode.NeedToUpdate;
      }
      GlobalContext.GetSignal<Network.Signals.BackendRequestFailedSignal>().Dispatch<CheckVersionRequest>(exception);
    }

    public void ReportProgress(int progress, bool instant)
    {
      // Storing the value keeps a later UpdateLoadingProgress() call from dropping back to an
      // older base.
      currentLoadingProgress = progress;
      loadingDialog.SetLoadingProgress(progress, instant);
    }

    public int GetPreSceneLoadingProgress()
    {
      return preSceneLoadingProgress;
    }
  }
}
