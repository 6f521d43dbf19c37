/*
 * ScriptableObject base whose subclasses each build one ITutorialStep when GetutorialStep is
 * called.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions
{
    public abstract class ATutorialStepDefinition : ScriptableObject
    {
        public abstract ITutorialStep GetutorialStep();
    }
}
