using Assets._SuperSpellSaga.Scripts.Features.Clans.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using RSG;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Handlers {
  public partial class ClanMemberLevelHandler {
    /// <summary>
    /// Asks the player to confirm a member level change in a pop-up: Ok resolves the promise,
    /// Cancel rejects it with a UserCanceledException. The back button is off, so one of the two
    /// is always chosen.
    /// </summary>
    private IPromise AskForPermission(string headerKey, string messageKey) {
      var promise = new Promise();
      var popUp = new PopUpDialogContext {
        HeaderText = new LocalizedText(headerKey),
        MessageText = new LocalizedText(messageKey),
        AllowBackButton = false
      };
      popUp.AddButton(DefaultPopUpButtonLabels.Ok, promise.Resolve);
      popUp.AddButton(DefaultPopUpButtonLabels.Cancel, () => promise.Reject(new UserCanceledException()));
      GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(popUp);
      return promise;
    }
  }
}
