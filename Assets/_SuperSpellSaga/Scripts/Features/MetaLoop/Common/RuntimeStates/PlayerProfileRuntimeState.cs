/*
 * Holds a runtime copy of the player's profile: a snapshot plus the ids of the profile's map slots
 * and of their active map rewards. ApplyValuesFromProfile rebuilds all of it, while
 * ApplyCurrenciesFromProfile refreshes only the four currency values in the snapshot.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.RuntimeStates
{
    public class PlayerProfileRuntimeState : IRuntimeState
    {
        public readonly PlayerProfileSnapshot Snapshot = new PlayerProfileSnapshot();
        public readonly HashSet<string> AvailableMapRewards = new HashSet<string>();
        public readonly HashSet<string> AvailableMapSlots = new HashSet<string>();
        
        public void ApplyValuesFromProfile(User profile)
        {
            Snapshot.TakeSnapshot(profile);
            
            // Clearing first drops ids of slots or rewards that are gone from the profile; the
            // sets also ignore duplicate ids.
            AvailableMapRewards.Clear();
            AvailableMapSlots.Clear();
            foreach (var mapSlot in profile.MapSlots)
            {
                AvailableMapSlots.Add(mapSlot.Id);
                // Only slots with an active reward add a reward id: for example, three slots with
                // one active reward give three slot ids and one reward id.
                if (mapSlot.HasActiveMapReward())
                {
                    AvailableMapRewards.Add(mapSlot.ActiveMapReward.Id);
                }
            }
        }

        public void ApplyCurrenciesFromProfile(User profile)
        {
            // Each value is cast to int, and the id sets and the rest of the snapshot stay as they
            // were.
            Snapshot.SoftCurrency = (int)profile.SoftCurrency;
            Snapshot.HardCurrency = (int)profile.HardCurrency;
            Snapshot.Credits = (int) profile.Credits;
            Snapshot.UnlockTokens = (int) profile.UnlockTokens;
        }
    }
}
