/*
 * Posts event messages to the clan chat when the local player makes notable progress. It listens
 * for completed matches and received rewards. A match that sets a new highest rank at a milestone
 * rank sends a skill-rank event with the hero's rank, id and skin. A reward that changes the world
 * area sends an area-unlocked event. Nothing is sent for players outside a clan.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Services
{
    public class UserProgressClanService : IService
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(UserProgressClanService));

        /// <summary>
        /// Ranks 25 to 45 count in steps of five, and every rank from 45 to 50 counts.
        /// </summary>
        private static readonly HashSet<int> skillRankMilestones = new HashSet<int>() { 25, 30, 35, 40, 45, 46, 47, 48, 49, 50 };
        
        public UserProgressClanService()
        {
            GlobalContext.GetSignal<RewardsReceivedSignal>().AddListener(OnRewardReceived);
            GlobalContext.GetSignal<MatchCompletedSignal>().AddListener(OnMatchCompleted);
        }
        
        private void OnMatchCompleted(MatchResultVO result, MatchReward reward)
        {
            if (reward == null)
            {
                return;
            }

            ClanService clanService = GlobalContext.GetService<ClanService>();
            if (!clanService.IsClanMember())
            {
                return;
            }

            if (reward.NewHighestRankReached)
            {
                // Example: a new highest rank of 44 is not in the set and posts nothing, while 46
                // posts one message.
                if (skillRankMilestones.Contains(reward.Reward.NewProfileState.Hero.Rank))
                {
                    LOGGER.LogInfo("Informing clan about New Skill Rank Milestone!");

                    HeroSnapshot hero = reward.Reward.NewProfileState.Hero;

                    User user = GlobalContext.GetModel<IGameState>().User;
                    EventClanLogMessage message = new EventClanLogMessage(EClanLogEvents.SkillRankReached, user.PlayerTag, user.PlayerName);
                    // The three int parameters describe the hero as it stands in the new profile
                    // state after the match.
                    message.Parameters.SetInt("heroRank", hero.Rank);
                    message.Parameters.SetInt("heroId", hero.DefinitionId);
                    message.Parameters.SetInt("skinId", hero.SkinId);

                    GlobalContext.GetService<ClanChatService>().SendMessage(message);
                }
            }
        }

        private void OnRewardReceived(Reward reward)
        {
            ClanService clanService = GlobalContext.GetService<ClanService>();
            if (!clanService.IsClanMember())
            {
                return;
            }

            // Compares area ids from before and after the reward, so any change of area sends one
            // message carrying the new area id.
            if (reward.NewProfileState.WorldState.AreaId != reward.PreviousProfileState.WorldState.AreaId)
            {
                LOGGER.LogInfo("Informing clan about New area unlocked!");
                
                User user = GlobalContext.GetModel<IGameState>().User;
                EventClanLogMessage message = new EventClanLogMessage(EClanLogEvents.AreaUnlocked, user.PlayerTag, user.PlayerName);
                message.Parameters.SetInt("areaId", reward.NewProfileState.WorldState.AreaId);
                
                GlobalContext.GetService<ClanChatService>().SendMessage(message);
            }
        }
    }
}
