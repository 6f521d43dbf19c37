/*
 * Holds the current list of ad offers received from the backend. Each entry's reward id is
 * resolved against the game database, and listeners are notified through OnUpdated whenever the
 * list is replaced or emptied.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Meta.Ads;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class AdOfferStorage
    {
        public readonly List<AdOffer> Offers;

        public bool HasOffers { get { return Offers.Count > 0; } }

        public event Action OnUpdated;

        public AdOfferStorage()
        {
            Offers = new List<AdOffer>();
        }

        public int GetCollectableOfferCount()
        {
            int count = 0;
            foreach (var offer in Offers)
            {
                // An offer counts as collectable when it has a reward and its timer has run out.
                // For example, TimeLeft values of 0, -5 and 30, all with rewards, give a count of
                // 2.
                if (offer.Reward != null && offer.TimeLeft <= 0)
                {
                    count++;
                }
            }

            return count;
        }

        public void SetData(List<BackendAdOfferDataPair> data)
        {
            // Null or empty input goes through Clear, so OnUpdated fires only if offers existed
            // before.
            if (data == null || data.Count == 0)
            {
                Clear();
                return;
            }

            Offers.Clear();
            var db = GlobalContext.GetModel<GameDatabaseModel>().Database;
            for (var i = 0; i < data.Count; i++)
            {
                var entry = data[i];
                // The loop index is stored with each offer, recording its position in the backend
                // list.
                var offer = new AdOffer(
                    db.GetRewardDefinition(entry.rewardDefinitionId),
                    entry.timeLeft,
                    i);
                Offers.Add(offer);
            }

            // Any non-empty update fires OnUpdated, even if the new offers equal the old ones.
            OnUpdated?.Invoke();
        }

        public void Clear()
        {
            if (Offers.Count > 0)
            {
                Offers.Clear();
                OnUpdated?.Invoke();
            }
        }
    }
}
