/*
 * How a spell begins for a player: locked, unlocked, or already selected.
 */
using System;

#pragma warning disable 1591

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [Serializable]
    public enum ESpellStartState
    {
        START_LOCKED,
        START_UNLOCKED,
        START_SELECTED
    }
}
