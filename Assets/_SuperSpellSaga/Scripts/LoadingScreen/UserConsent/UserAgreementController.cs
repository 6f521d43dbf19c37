/*
 * Asks for the user agreement once per agreement version and then continues through the given
 * callback. RequestAgreement calls back at once when the "userAgreement-v2" key exists in local
 * storage. Otherwise it opens the UserAgreementDialog, and OnAccepted stores that key and calls
 * back. Whether older keys or a stored player id exist only changes the log message, so returning
 * and new users see the same dialog.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.UserAgreement;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Persistence.api;
using ILogger = Galbezo.Scripts.Logger.IGalbezoLogger;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.LoadingScreen.UserConsent
{
  public class UserAgreementController : IUserAgreementController
  {
    private static readonly ILogger LOGGER = LogManager.GetLogger(typeof(UserAgreementController));
    private const string playerPrefKey = "userAgreement-v2";
    private static string[] previousKeys = new string[] { "userAgreement" };
    private readonly Action callback;

    public UserAgreementController(Action callback)
    {
      this.callback = callback;
    }

    public void RequestAgreement()
    {
      if (HasAgreedCurrent())
      {
        LOGGER.LogInfo("User agreement already accepted.");
        callback.Invoke();
        return;
      }

      if (HasAgreedPreviously())
      {
        LOGGER.LogInfo("Agreement of update required.");
      }
      else
      {
        LOGGER.LogInfo("New user.");
      }

      UserAgreementDialogContext context = new UserAgreementDialogContext();
      context.Callback = OnAccepted;
      GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<UserAgreementDialog>(context);
    }

    private bool HasAgreedCurrent()
    {
      // Only the key's presence is checked, not the stored bool value.
      return GlobalContext.GetService<ILocalStorageReader>().HasValue(playerPrefKey);
    }

    private bool HasAgreedPreviously()
    {
      ILocalStorageReader localStorageReader = GlobalContext.GetService<ILocalStorageReader>();
      foreach (string previousKey in previousKeys)
      {
        if (localStorageReader.HasValue(previousKey))
        {
          return true;
        }
      }

      // A stored player id without any older agreement key still counts as a returning user.
      return localStorageReader.HasValue("GALBEZO_PLAYER_ID");
    }

    private void OnAccepted()
    {
      LOGGER.LogInfo("Agreement accepted");
      GlobalContext.GetService<ILocalStorageWriter>().SetBool(playerPrefKey, true);
      callback.Invoke();
    }
  }
}
