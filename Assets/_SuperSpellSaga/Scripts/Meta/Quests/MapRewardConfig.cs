/*
 * Wires up the quest features. It registers MapRewardService, binds the quest-start and
 * win-count-reward commands to their signals, and drives the map-slot countdowns. One
 * UpdateMapSlotsCommand instance serves both the timer and the focus signal, so both share its
 * lastUpdateTime and elapsed seconds are not applied twice. TimerService must already be
 * registered, because it is fetched here without a null check.
 */
#region

using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Command;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Services;
using Assets._SuperSpellSaga.Scripts.Meta.WinCountReward.Commands;
using Assets._SuperSpellSaga.Scripts.Meta.WinCountReward.Signals;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

#endregion

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests
{
    public class MapRewardConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            binder.BindService<MapRewardService>(new MapRewardService());

            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<StartQuestSignal>(), new StartQuestCommand());
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<CollectWinCountRewardSignal>(), new CollectWinCountRewardCommand());
            
            var updateMapSlotsCommand = new UpdateMapSlotsCommand();
            GlobalContext.GetService<TimerService>().AddTimer(updateMapSlotsCommand.Execute, 1.0f, true, 1.0f);
            binder.SignalBinder.BindCommand<bool>(GlobalContext.GetSignal<ApplicationFocusChangedSignal>(), updateMapSlotsCommand);
        }
    }
}
