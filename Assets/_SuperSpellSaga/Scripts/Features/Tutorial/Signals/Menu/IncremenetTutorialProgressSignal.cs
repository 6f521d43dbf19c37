/*
 * Signal without payload, used for incrementing tutorial progress.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals.Menu
{
    public class IncremenetTutorialProgressSignal : Signal{}
}
