/*
 * Model of the local game state: current phase, player id, obscured player name and the loaded
 * user, plus flags for profile loaded and offline mode.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models
{
    public interface IGameState : IModel
    {
        EGameStates   State { get; }
        PlayerId      PlayerId { get; }
        ObscuredString PlayerName { get; }
        bool          IsProfileLoaded { get; }
        User          User { get; }
        bool          IsInOfflineMode { get; }
    }
}
