/*
 * Release stage of a spell slot; Unity stores enum fields by integer, so keep the member order.
 */
using System;

#pragma warning disable 1591

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [Serializable]
    public enum ESpellSlotState
    {
        DEVELOPMENT,
        COMING_SOON,
        RELEASED
    }
}
