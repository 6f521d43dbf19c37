/*
 * Signal whose payload is the ATutorialSequenceDefinition whose progress was updated.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals.Menu
{
    public class OnTutorialProgressUpdatedSignal : Signal<ATutorialSequenceDefinition>
    {
        
    }
}
