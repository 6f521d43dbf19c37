/*
 * Starts a quest for a list of heroes. Execute validates the input. If the spell inventory is
 * full, it shows a warning and hands StartQuest over as its callback. StartQuest charges hard
 * currency for a parallel quest, updates the quest locally, notifies listeners and then sends the
 * backend request. Only when that request's promise resolves does OnQuestStarted mark the quest as
 * confirmed and dispatch QuestStartedSignal.
 */
#region

using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Logger;

#endregion

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Command
{
    public class StartQuestCommand : ICommand<MapReward, List<Hero>>
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(StartQuestCommand));

        /// <summary>
        /// Each missing input reports its own error through OnStartFailed; nothing on the quest or
        /// the player has changed yet.
        /// </summary>
        public void Execute(MapReward quest, List<Hero> heroes)
        {
            if (quest == null)
            {
                OnStartFailed(new Exception($"[{nameof(StartQuestCommand)}.{nameof(Execute)}] quest == null"));
                return;
            }

            if(heroes == null || heroes.Count == 0)
            {
                OnStartFailed(new Exception($"[{nameof(StartQuestCommand)}.{nameof(Execute)}] hero == null"));
                return;   
            }

            if(quest.RewardDefinition == null)
            {
                OnStartFailed(new Exception($"[{nameof(StartQuestCommand)}.{nameof(Execute)}] quest.RewardDefinition == null"));
                return;
            }

            // The inventory check looks only at the first hero, which the guard above makes sure
            // exists.
            var isFull = GlobalContext.GetService<SpellRewardService>()
                        .IsSpellInventoryFull(quest.RewardDefinition, heroes[0]);

            if (isFull)
            {
                // Returning here leaves the start to the warning's callback; until it runs, no
                // currency is charged and the quest is untouched.
                GlobalContext.GetService<SpellRewardService>()
                    .ShowSpellInventoryFullWarning(
                        () => { StartQuest(quest, heroes); }
                            );
                    return;
            }
            
            StartQuest(quest, heroes);
        }

        private void StartQuest(MapReward quest, List<Hero> heroes)
        {
            var isParallelQuest = false;

            var owner = GlobalContext.GetModel<IGameState>()
                .User;
            
            // A quest started while another is running costs StartParalellPrice. With a price of
            // 50, 80 owned leaves 30. With 40 owned, the start fails and the quest stays
            // unchanged.
            if (owner.HasRunningQuest())
            {
                var parallelQuestPrice = (int)quest.RewardDefinition.QuestDetails.StartParalellPrice;
                if (owner.HardCurrency >= parallelQuestPrice)
                {
                    owner.HardCurrency.Substract(parallelQuestPrice);
                }
                else
                {
                    OnStartFailed(new Exception($"[{nameof(StartQuestCommand)}.{nameof(Execute)}] Not enough HC to start parallel quest"));
                    return;
                }
                isParallelQuest = true;
            }

            // These fields are set before the request is sent, so views update at once.
            // ReceivedFromServer stays false until the backend confirms.
            quest.TimeLeft = quest.RewardDefinition.DurationInSeconds;
            quest.ReceivedFromServer = false;
            quest.AssignedHeroes = heroes;

            GlobalContext.GetSignal<MapSlotUpdatedSignal>().Dispatch(quest.Owner);
            GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(owner);

            StartQuestBackendRequest.SendRequest(quest.Owner, heroes).Then(() =>
            {
                OnQuestStarted(quest, isParallelQuest);
            });
        }

        /// <summary>
        /// Runs only on the promise's success path, so QuestStartedSignal fires after the backend
        /// has accepted the start.
        /// </summary>
        private void OnQuestStarted(MapReward quest, bool isParallelQuest)
        {
            if (quest == null)
            {
                LOGGER.LogWarning("quest == null, OnQuestStarted");
                return;
            }
            quest.ReceivedFromServer = true;
            GlobalContext.GetSignal<QuestStartedSignal>()
                            .Dispatch(quest, isParallelQuest);
        }
        
        /// <summary>
        /// Picks the reaction from the message text. "Write failure" logs a warning and reloads the
        /// game. Any other message logs an error and shows the default error.
        /// </summary>
        [Obsolete]
        private void OnStartFailed(Exception exception)
        {
            if (exception.Message == "Write failure")
            {
                LOGGER.LogWarning("{0}\n{1}", exception.Message, exception.StackTrace);
                GlobalContext.GetSignal<ReloadGameSignal>()
                             .Dispatch();
            }
            else
            {
                LOGGER.LogError("{0}\n{1}", exception.Message, exception.StackTrace);
                GlobalContext.GetService<ErrorService>()
                             .ShowError(ErrorCodes.Default, true);
            }
        }
    }
}
