/*
 * Queues reward dialog contexts and shows them one RewardsDialog at a time. The context being
 * shown stays at the head of the queue until a RewardsDialog closes; it is then dequeued and the
 * next one is opened.
 */
namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards.Services {
    using UISystem.Signals;
    using GameUtilities.Communication.Services.api;
    using _SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
    using System;
    using System.Collections.Generic;
    using GameUtilities.Communication.Registries.impl;

    public class RewardService : IService {
        private Queue<RewardsDialogContext> openRewards;

        public RewardService() {
            openRewards = new Queue<RewardsDialogContext>();
            GlobalContext.GetSignal<DialogClosedSignal>().AddListener(OnRewardDialogClosed);
        }

        public void ShowReward(RewardsDialogContext context) {
            openRewards.Enqueue(context);
            // A count of 1 means the queue was empty and no dialog is showing; otherwise the close
            // handler opens this one later.
            if(openRewards.Count == 1) {
                ShowNextReward();
            }
        }

        private void ShowNextReward() {
            if(openRewards.Count == 0) {
                return;
            }

            RewardsDialogContext context = openRewards.Peek();
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(context);
        }

        private void OnRewardDialogClosed(Type type) {
            // Closes of other dialog types are ignored, so they neither dequeue nor advance the
            // queue.
            if(type == typeof(RewardsDialog)) {
                if(openRewards.Count > 0) {
                    openRewards.Dequeue();
                    ShowNextReward();
                }
            }
        }
    }
}
