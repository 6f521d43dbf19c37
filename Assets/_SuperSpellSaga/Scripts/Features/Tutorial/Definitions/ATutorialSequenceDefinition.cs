/*
 * Base for definitions that produce a tutorial as a lazy sequence of ITutorialStep objects;
 * subclasses build the steps when asked, and receive the running ITutorialController so the steps
 * can use it.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions
{
    public abstract class ATutorialSequenceDefinition : ADefinition
    {
        /// <summary>
        /// Enumerator that returns all the steps inside the sequence
        /// </summary>
        public abstract IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller);
    }
}
