/*
 * Holds one detected violation: a type fixed at construction and a settable description that
 * starts as an empty string.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Helpers
{
    public class MatchViolation
    {
        public EViolationTypes Type { get; }

        public string Description { get; set; }

        public MatchViolation(EViolationTypes type)
        {
            Type = type;
            Description = string.Empty;
        }
    }
}
