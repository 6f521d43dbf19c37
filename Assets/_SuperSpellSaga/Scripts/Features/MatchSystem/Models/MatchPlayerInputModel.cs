/*
 * Holds match-wide input flags, the active spell chain rule set and one input state per player,
 * which is created the first time it is requested.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models
{
    public class MatchPlayerInputModel : IMatchPlayerInputModel
    {
        public ObscuredBool InputAllowed
        {
            get;
            set;
        }

        public ObscuredBool IsInputRunning
        {
            get;
            set;
        }

        public ISpellChainRuleSet SpellChainRuleSet { get; set; }

        public readonly Dictionary<SuperSpellPlayer, PlayerInputState> InputStates;

        public MatchPlayerInputModel()
        {
            // Input starts allowed, while IsInputRunning is left at its default.
            InputAllowed = true;
            InputStates = new Dictionary<SuperSpellPlayer, PlayerInputState>(SuperSpellPlayerComparer.Instance);
        }

        /// <summary>
        /// Creates and stores a PlayerInputState on the first request for a player, so repeated
        /// calls return the same instance. Players are matched through SuperSpellPlayerComparer.
        /// </summary>
        public IPlayerInputState GetPlayerInputState(SuperSpellPlayer player)
        {
            if (!InputStates.TryGetValue(player, out var playerInputState))
            {
                playerInputState = new PlayerInputState(player);
                InputStates.Add(player, playerInputState);
            }

            return playerInputState;
        }
    }
}
