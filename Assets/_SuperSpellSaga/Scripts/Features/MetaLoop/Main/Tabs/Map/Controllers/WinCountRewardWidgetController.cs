/*
 * Serves the win count reward widget's controller calls from the current user. The reward is
 * collectable when WinCountRewardHelper maps the user's time passed and victory count to the
 * Collectable state. Collecting dispatches CollectWinCountRewardSignal only while that holds, so
 * clicks in any other state do nothing.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WinCountReward;
using Assets._SuperSpellSaga.Scripts.Meta.WinCountReward.Signals;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Controllers
{
    public class WinCountRewardWidgetController :
        WinCountRewardWidget.IController
    {
        #region Interface Impl.: WinCountRewardWidget.IController

        public void OnCollectReward()
        {
            if (IsWinCountRewardCollectable())
                GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<CollectWinCountRewardSignal>().Dispatch();
        }

        public bool IsWinCountRewardCollectable()
        {
            // The user is fetched on each call, so the state reflects the current values.
            var user = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGameState>().User;
            var state = WinCountRewardHelper.GetState(user.WinCountRewardTimePassed.Value, user.WinCountRewardVictoryCount.Value);
            return state == EWinCountRewardStates.Collectable;
        }

        #endregion Interface Impl.: WinCountRewardWidget.IController
    }
}
