/*
 * Signal whose payload is the TutorialLevelDefinition of a tutorial match that begins.
 */
using UnityUtilities.Communication.Signals.impl;
using Assets._SuperSpellSaga.Scripts.Features.Progression.Definition;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals
{
    public class StartTutorialMatchSignal : Signal<TutorialLevelDefinition>
    {
    }
}
