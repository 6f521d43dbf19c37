/*
 * Keeps a list of Scoring entries told apart by a board type string. GetOrAddScoring returns the
 * first entry whose BoardType matches, or appends a new one, so repeated calls for one board give
 * the same object.
 */
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.Services
{
    public class LeaderboardModel : IModel
    {
        public List<Scoring> Scorings { get; set; }

        public LeaderboardModel()
        {
            Scorings = new List<Scoring>();
        }

        public Scoring GetOrAddScoring(string boardType)
        {
            var s = Scorings.Find(x => x.BoardType == boardType);

            if (s == null)
            {
                s = new Scoring(boardType);
                Scorings.Add(s);
            }

            return s;
        }

        /// <summary>
        /// Matching entries are cleared but stay in the list, so a later GetOrAddScoring for that
        /// type returns the same emptied object.
        /// </summary>
        public void ClearScorings(List<string> boardTypes)
        {
            foreach (var scoring in Scorings)
            {
                if (boardTypes.Contains(scoring.BoardType))
                    scoring.Clear();
            }
        }
    }
}
