/*
 * Holds the session's game state around a single User. PlayerId and PlayerName read through to
 * that user on every access. State, offline mode and profile-loaded are plain settable flags.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models
{
    public class GameState : IGameState, IModel
    {
        public EGameStates State { get; set; }

        public PlayerId PlayerId => User.PlayerId;

        public ObscuredString PlayerName => (ObscuredString)User.PlayerName;

        public bool IsInOfflineMode { get; set; }

        public bool IsProfileLoaded { get; set; }
        /// <summary>
        /// Set only in the constructor, so the User reference stays the same for the life of this
        /// state.
        /// </summary>
        public User User { get; private set; }

        public GameState(User user)
        {
            // Every new state begins in Loading, whatever user it is given.
            State = EGameStates.Loading;
            User = user;
        }
    }
}
