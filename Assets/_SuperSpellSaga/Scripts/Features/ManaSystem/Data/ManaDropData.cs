/*
 * Holds one mana drop request: the player it belongs to, a world position, and an optional
 * projector that the constructor leaves null.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Data
{
    public struct ManaDropData
    {
        public SuperSpellPlayer Player;
        public Vector3 Position;

        public ManaDropProjector CustomDropProjector;

        public ManaDropData(SuperSpellPlayer player, Vector3 position)
        {
            Player = player;
            Position = position;
            CustomDropProjector = null;
        }
    }
}
