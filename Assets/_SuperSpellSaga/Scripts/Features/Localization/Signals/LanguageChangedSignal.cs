/*
 * Payload-free signal; its type alone marks a language change.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Signals
{
    public class LanguageChangedSignal : Signal
    {
    }
}
