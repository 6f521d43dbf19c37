/*
 * Combines several profile checks into one that passes only when every added check passes for the
 * same pair of snapshots.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerProfileUpdating
{
    public class PlayerProfileDelta : IPlayerProfileDelta
    {
        private readonly List<IPlayerProfileDelta> deltas;

        public PlayerProfileDelta()
        {
            deltas = new List<IPlayerProfileDelta>();
        }

        public void
            AddDelta(IPlayerProfileDelta delta)
        {
            deltas.Add(delta);
        }

        public bool Validate(PlayerProfileSnapshot previousProfile, PlayerProfileSnapshot newProfile)
        {
            // Checks run in the order added and stop at the first failure; with none added the
            // result is true.
            foreach (var delta in deltas)
            {
                if (!delta.Validate(previousProfile, newProfile))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
