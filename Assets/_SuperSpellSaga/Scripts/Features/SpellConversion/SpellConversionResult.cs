/*
 * Defines the outcome of a successful spell conversion and the signal that carries it to
 * listeners.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellConversion
{
    public class SpellConversionResult
    {
        public int RewardDefinitionId;
        public int ConvertedPoints;
        public int EarnedUnlockTokens;
    }

    public class SpellPointsConvertedSignal : Signal<SpellConversionResult>
    {
    }
}
