/*
 * Turns a Reward into a map transition between its previous and new profile snapshots, with
 * positions taken from the reward. The transition is handed on through ScheduleMapTransitionSignal
 * rather than stored here, and the log records the reward's condition type.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards
{
    public class ScheduleRewardMapTransitionCommand : ICommand<Reward>
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ScheduleRewardMapTransitionCommand));

        public void Execute(Reward reward)
        {
            LOGGER.LogInfo("Scheduling transition for reward of type '{0}'", reward.ConditionType);
            // ScrollToSource is true only for MATCH_REWARD and OPPONENT_REWARD; a QUEST reward,
            // for example, leaves it false.
            var transition = new MapTransition
            {
                PreviousState = reward.PreviousProfileState,
                NewState = reward.NewProfileState,
                PositionGetter = new RewardPositionGetter(reward),
                ScrollToSource = reward.ConditionType == EConditionType.MATCH_REWARD
                                        || reward.ConditionType == EConditionType.OPPONENT_REWARD
            };
            GlobalContext.GetSignal<ScheduleMapTransitionSignal>()
                .Dispatch(transition);
        }
    }
}
