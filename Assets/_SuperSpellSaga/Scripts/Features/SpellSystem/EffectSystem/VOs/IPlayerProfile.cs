/*
 * Read-only profile of a match participant: name and tag strings, clan info, player type, and
 * numeric stats such as level, Elo and area held as ObscuredInt, which keeps them encoded in
 * memory, plus the player's deck. There are only getters, so nothing in a profile can be changed
 * through this interface.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    public interface IPlayerProfile
    {
        string PlayerTag { get; }

        string PlayerName { get; }

        IClanInfo ClanInfo { get; }

        EPlayerTypes PlayerType { get; }

        ObscuredInt CharacterDefinitionId { get; }

        ObscuredInt SkinId { get; }

        ObscuredInt CharacterLevel { get; }

        ObscuredInt Elo { get; }

        ObscuredInt AreaId { get; }
        
        /// <summary>
        /// Gets the deck of the player. For now only used for opponents.
        /// </summary>
        ISpellCardDeck Deck { get; }
    }
}
