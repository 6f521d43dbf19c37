/*
 * Inspector tool that tests a pair of profile snapshots: Test builds a combined check from the
 * soft and hard currency deltas and one stat check per StatsDeltas entry, then logs whether the
 * snapshots satisfy all of them.
 */
using System;
using System.Collections.Generic;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerProfileUpdating.Deltas;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerProfileUpdating
{
    public class PlayerProfileDeltaDebugger : MonoBehaviour
    {
        public PlayerProfileSnapshot Prev;
        public PlayerProfileSnapshot New;
        public int ScDelta;
        public int HcDelta;

        [System.Serializable]
public class StatEntry
        {
            public EPlayerStatTypes Type;
            public int ScoreDelta;
            public int LevelDelta;
        }

        public List<StatEntry> StatsDeltas;

        [ExposeToEditor("Test", true, true, null)]
        public void Test()
        {
            var playerProfileDelta = new PlayerProfileDelta();
            // The int deltas become floats here; credits are not part of this check.
            playerProfileDelta.AddDelta(new SoftCurrencyDelta(ScDelta));
            playerProfileDelta.AddDelta(new HardCurrencyDelta(HcDelta));

            foreach (var stat in StatsDeltas)
            {
                playerProfileDelta.AddDelta(new PlayerStatDelta(stat.Type, stat.ScoreDelta, stat.LevelDelta));
            }

            // Every part must match, so a single wrong stat entry makes the log read false.
            var isValid = playerProfileDelta.Validate(Prev, New);
            Debug.Log("Valid: " + isValid);
        }
    }
}
