/*
 * Pausing is counted by distinct anchor objects: the match is paused while any anchor remains in
 * the set, and adding the same anchor twice counts once.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models
{
    public class MatchPauseModel : IMatchPauseModel
    {
        public bool IsPaused => PauseAnchors.Count > 0;
        
        public readonly HashSet<object> PauseAnchors = new HashSet<object>();
    }
}
