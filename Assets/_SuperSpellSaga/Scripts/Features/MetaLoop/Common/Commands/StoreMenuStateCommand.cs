/*
 * Records which open dialogs can be restored later. It collects the open dialogs from the
 * DialogController into a pooled list, drops every dialog whose CanBeRecovered is false, and hands
 * the rest to the DialogSnapshot of the menu runtime state.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Models;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Commands
{
  public class StoreMenuStateCommand : ICommand
  {
    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(StoreMenuStateCommand));

    private readonly DialogController dialogController;

    public StoreMenuStateCommand(DialogController dialogController)
    {
      this.dialogController = dialogController;
    }

    public void Execute()
    {
      var dialogs = ListPool<ADialog>.Get();
      dialogController.GetOpenDialogs(dialogs);

      // RemoveAll drops the entries for which FilterDialogs returns true, which are the
      // non-recoverable ones.
      dialogs.RemoveAll(FilterDialogs);

      var model = GlobalContext.GetModel<IRuntimeStateModel>();
      var state = model.GetRuntimeState<MenuRuntimeState>();
      state.DialogSnapshot.TakeSnapshot(dialogs);

      // The list goes back to the pool after the snapshot call, so it must not be touched after
      // this line.
      ListPool<ADialog>.Pool(dialogs);
    }

    private bool FilterDialogs(ADialog dialog)
    {
      return !dialog.CanBeRecovered;
    }
  }
}
