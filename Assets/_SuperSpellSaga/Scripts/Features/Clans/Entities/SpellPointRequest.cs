using System;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Entities
{
    /// <summary>
    /// A clan member's open request for spell points of one spell. The spell is the local player's
    /// copy of the requested spell (same hero and spell slot), so sharers give from their own points.
    /// The timer counts down the request's remaining time.
    /// </summary>
    public class SpellPointRequest : IDisposable
    {
        public int HeroId { get; private set; }

        public int SpellSlotId { get; private set; }

        public int RequestedPoints { get; private set; }

        public int ReceivedPoints { get; private set; }

        public DateTime CreationDate { get; private set; }

        public Cooldown Timer { get; private set; }

        /// <summary>
        /// Looked up on each read, so it follows the local player's hero list.
        /// </summary>
        public SpellVO Spell
        {
            get
            {
                Hero hero = GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHero(HeroId);
                return hero != null ? hero.SpellTree.GetSpellBySlotId(SpellSlotId) : null;
            }
        }

        public SpellPointRequest(BackendSpellPointRequest data)
        {
            Timer = new Cooldown();
            Update(data);
        }

        /// <summary>
        /// Whether the backend data describes this request, i.e. the same spell created at the same
        /// time.
        /// </summary>
        public bool IsSameRequest(BackendSpellPointRequest data)
        {
            return data != null && data.heroId == HeroId && data.spellSlotId == SpellSlotId
                && DateTimeUtility.MillisToDateTime(data.creationDate) == CreationDate;
        }

        public void Update(BackendSpellPointRequest data)
        {
            HeroId = data.heroId;
            SpellSlotId = data.spellSlotId;
            RequestedPoints = data.requestedSpellPoints;
            ReceivedPoints = data.receivedSpellPoints;
            CreationDate = DateTimeUtility.MillisToDateTime(data.creationDate);
            Timer.SetSecondsLeft(data.timeLeft);
        }

        public void UpdateReceivedPoints(int receivedPoints)
        {
            ReceivedPoints = receivedPoints;
        }

        /// <summary>
        /// A request is finished once all requested points arrived or its time ran out.
        /// </summary>
        public bool HasFinished()
        {
            return ReceivedPoints >= RequestedPoints || !Timer.HasCooldown;
        }

        public BackendSpellPointRequest ToBackend()
        {
            return new BackendSpellPointRequest
            {
                heroId = HeroId,
                spellSlotId = SpellSlotId,
                requestedSpellPoints = RequestedPoints,
                receivedSpellPoints = ReceivedPoints,
                timeLeft = (int)Math.Ceiling(Timer.SecondsLeft),
                creationDate = DateTimeUtility.DateTimeToMillis(CreationDate)
            };
        }

        public void Dispose()
        {
            Timer.Dispose();
        }
    }
}
