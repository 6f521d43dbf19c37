/*
 * Signal carrying two integer values for setting tutorial progress.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals.Menu
{
    public class SetTutorialProgressSignal : Signal<int, int>
    {
        
    }
}
