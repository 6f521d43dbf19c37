/*
 * Combines barriers with AND. Children are checked in the given order, and the first LOCKED answer
 * returns LOCKED at once. Anything else, including an empty barrier list, gives UNLOCKED.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Entities;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Barriers
{
    public class CompositeFeatureBarrier : IFeatureBarrier
    {
        private readonly List<IFeatureBarrier> barriers;

        public CompositeFeatureBarrier(params IFeatureBarrier[] barriers)
        {
            // Copies the params array, so later changes to that array don't affect this barrier.
            this.barriers = new List<IFeatureBarrier>(barriers);
        }

        public EFeatureStatus GetFeatureStatus(User user)
        {
            foreach (IFeatureBarrier barrier in barriers)
                if (barrier.GetFeatureStatus(user) == EFeatureStatus.LOCKED)
                    return EFeatureStatus.LOCKED;
            return EFeatureStatus.UNLOCKED;
        }
    }
}
