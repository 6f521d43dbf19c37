/*
 * Model of match players: count, local player, lookup by match player id, and the highest max
 * hitpoints over all players. One GetPlayers overload returns a list; the other takes a collection
 * from the caller instead.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.api
{
    public interface IPlayerModel : IModel
    {
        int PlayerCount { get; }
        SuperSpellPlayer GetLocalPlayer();

        List<SuperSpellPlayer> GetPlayers();
        SuperSpellPlayer GetPlayer(int matchPlayerId);

        void GetPlayers(ICollection<SuperSpellPlayer> container);
        ObscuredInt GetMaxHitpointsFromAllPlayers();
    }
}
