/*
 * Builds a tutorial match without any networking. StartMatchmaking puts together the local player
 * and the level's bot, then calls the finished callback before returning; the abort and fail
 * callbacks are never called. All three observables start and stay false, and AbortMatchmaking
 * refuses every request. CurrentTutorialLevel must be assigned before StartMatchmaking, because
 * both the seed and the opponent are read from it.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using static Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components
{
    /// <summary>
    /// Matchmaking controller that does everything locally instead of using netowrking to get a match partner
    /// </summary>
    public class TutorialMatchmakingController : IMatchmakingController
    {
        /// <summary>
        /// HasSlowConnection is assigned in the constructor and stays false, as no networking is
        /// used.
        /// </summary>
        public Observable<bool> IsMatchAbortable { get; private set; }
        public Observable<bool> HasSlowConnection { get; private set; }
        public Observable<bool> IsStrongBotMatchAvailable { get; private set; }

        /// <summary>
        /// A null value makes StartMatchmaking throw at its first access to RandomSeed.
        /// </summary>
        public TutorialLevelDefinition CurrentTutorialLevel { get; set; }

        public TutorialMatchmakingController()
        {
            IsMatchAbortable = new Observable<bool>();
            IsMatchAbortable.Value = false;

            HasSlowConnection = new Observable<bool>();
            HasSlowConnection.Value = false;

            IsStrongBotMatchAvailable = new Observable<bool>();
            IsStrongBotMatchAvailable.Value = false;
        }

        public void StartMatchmaking(Action<List<IMatchParticipant>> onFinishedMatchmaking, Action<EMatchmakingAbortedReason> onAborted, Action onFailed)
        {
            List<IMatchParticipant> matchParticipants = new List<IMatchParticipant>();

            ObscuredInt seed;
            // A seed of -1 means the level has no fixed seed, so a fresh one is generated. Any
            // other value, including 0, is used as given.
            if ((int)CurrentTutorialLevel.RandomSeed != -1)
            {
                seed = CurrentTutorialLevel.RandomSeed;
            }
            else
            {
                seed = GlobalContext.GetService<RandomGenerator>().GenerateSeed();
            }

            Scripts.Features.SpellSystem.EffectSystem.VOs.User localUser = GlobalContext.GetModel<IGameState>().User;
            // The local player is always added first with match player id 1, followed by the bot
            // built from the level's opponent definition.
            matchParticipants.Add(new PlayerMatchParticipant(1, seed, true, new UserProfile(localUser)));
            matchParticipants.Add(new TutorialBotMatchParticipant(CurrentTutorialLevel.Opponent));

            // The callback runs synchronously inside StartMatchmaking, so callers get the
            // participants before this call returns.
            onFinishedMatchmaking.Invoke(matchParticipants);
        }

        public bool AbortMatchmaking(EMatchmakingAbortedReason reason)
        {
            // Always refuses, matching IsMatchAbortable staying false.
            return false;
        }
    }
}
