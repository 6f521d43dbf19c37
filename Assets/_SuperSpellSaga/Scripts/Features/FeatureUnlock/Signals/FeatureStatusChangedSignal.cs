/*
 * Carries a feature and its new effective status; FeatureService dispatches it on load and on
 * change.
 */
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Signals
{
    public class FeatureStatusChangedSignal : Signal<EFeatures, EFeatureStatus>
    {
    }
}
