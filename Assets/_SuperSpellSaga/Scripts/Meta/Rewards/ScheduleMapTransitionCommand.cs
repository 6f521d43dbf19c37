/*
 * Adds a transition to the map tab's list of scheduled transitions, then announces it. Because the
 * add comes first, listeners already find the transition in the list.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards
{
    public class ScheduleMapTransitionCommand : ICommand<MapTransition>
    {
        public void Execute(MapTransition transition)
        {
            GlobalContext.GetModel<IRuntimeStateModel>().GetRuntimeState<MapTabRuntimeState>().ScheduledTransitions.Add(transition);
            GlobalContext.GetSignal<MapTransitionScheduledSignal>().Dispatch(transition);
        }
    }
}
