/*
 * Remembers each tag's rank on one board between sessions and turns a new rank into a change of
 * -1, 0 or 1. Save writes the given order as text under a key built from the board type, and Load
 * reads it back into the ranks dictionary. GetDelta compares a new rank with the stored one. Until
 * Load or UpdateRankDelta fills the dictionary, every tag counts as unranked.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Options;
using BestHTTP.Extensions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
    public class RankDeltaScoring
    {
        private Dictionary<string, int> ranks;
        private readonly string boardType;

        public DateTime Timestamp { get; private set; }

        public int Count => ranks.Count;

        /// <summary>
        /// False until Load runs, because Load replaces MinValue with the current time, or with the
        /// stored time if one exists.
        /// </summary>
        public bool Loaded => Timestamp != DateTime.MinValue;

        public RankDeltaScoring(string board)
        {
            boardType = board;
            Timestamp = DateTime.MinValue;

            ranks = new Dictionary<string, int>();
        }

        /// <summary>
        /// A missing tag yields 0, which GetDelta reads as not ranked before.
        /// </summary>
        public int GetRank(string tag)
        {
            ranks.TryGetValue(tag, out var rank);
            return rank;
        }

        public int GetDelta(string tag, int rank)
        {
            var previousRank = GetRank(tag);

            if (previousRank == 0)
            {
                // Player wasn't in list
                return -1;
            }

            // A positive value means a larger rank number than before. For example, stored 5 and
            // now 3 gives -2, clamped to -1; stored 3 and now 3 gives 0.
            return Mathf.Clamp(rank - previousRank, -1, 1);
        }

        public void UpdateRankDelta(string tag, int rank)
        {
            if (ranks.ContainsKey(tag))
            {
                ranks[tag] = rank;

                return;
            }

            ranks.Add(tag, rank);
        }

        // NOTE: Scores MUST be pre-sorted and are not altered.
        public void Save(List<ILeaderboardCellData> scores)
        {
            var data = string.Empty;

            for (var i = 0; i < scores.Count; i++)
            {
                var cell = scores[i];
                var isLast = i == scores.Count - 1;
                
                // Ranks come from list position, so entries A then B save as "A:1,B:2".
                data += $"{cell.Tag}:{i + 1}{(isLast ? string.Empty : ",")}";
            }

            GlobalContext.GetService<GameOptionsService>().SetOption("ranks_" + boardType, data);
            GlobalContext.GetService<GameOptionsService>().SetOption("ranks_" + boardType + "_timestamp", DateTime.UtcNow.ToString());
        }

        public void Load()
        {
            ranks.Clear();
            // Set before reading, so Loaded becomes true even when no timestamp is stored.
            Timestamp = DateTime.UtcNow;

            var data = GlobalContext.GetService<GameOptionsService>().GetOption("ranks_" + boardType, string.Empty);
            var time = GlobalContext.GetService<GameOptionsService>().GetOption("ranks_" + boardType + "_timestamp", string.Empty);

            if (!string.IsNullOrEmpty(data))
            {
                var pairs = data.Split(',');

                foreach (var p in pairs)
                {
                    var split = p.Split(':');

                    // Pairs without exactly one colon or with a non-numeric rank are skipped.
                    if (split.Length == 2 && int.TryParse(split[1], out var rank))
                    {
                        ranks.Add(split[0], rank);
                    }
                }
            }

            if (!string.IsNullOrEmpty(time))
            {
                Timestamp = time.ToDateTime(default(DateTime));
            }
        }
    }
}
