/*
 * Holds the bot state shared by the bot commands for one match: the active controllers and the
 * started and paused flags. The flags use the anti-cheat library's ObscuredBool.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Bots.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Models
{
    public class MatchBotModel : IMatchBotModel, IModel
    {
        /// <summary>
        /// The field is readonly, but attach and detach change the list's contents. Start, stop and
        /// turn updates walk it.
        /// </summary>
        public readonly List<BotBehaviourController> ActiveBots;
        public ObscuredBool BotsStarted { get; set; }
        public ObscuredBool BotsPaused { get; set; }

        public MatchBotModel()
        {
            ActiveBots = new List<BotBehaviourController>();
        }
    }
}
