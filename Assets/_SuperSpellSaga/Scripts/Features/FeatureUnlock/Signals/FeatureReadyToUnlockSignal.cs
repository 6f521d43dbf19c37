/*
 * Carries a feature whose barrier opened while its status stays other than UNLOCKED.
 */
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Signals
{
    public class FeatureReadyToUnlockSignal : Signal<EFeatures>
    {
    }
}
