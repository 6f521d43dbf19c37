/*
 * Asset that lists step definitions in order and exposes them as tutorial steps, built lazily
 * while the sequence is enumerated.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions
{
	[CreateAssetMenu(fileName = "TutorialSequence_", menuName = "SuperSpellSaga/Tutorial/Tutorial Sequence")]
    public class TutorialSequenceDefinition : ScriptableObject
    {
        /// <summary>
        /// Defaults to the current DateTime ticks when the initializer runs, giving a new asset a
        /// time-based id.
        /// </summary>
        [SerializeField] ObscuredLong id = DateTime.Now.Ticks;
        [SerializeField] List<ATutorialStepDefinition> steps;
        public ObscuredLong Id => id;
			
        public IEnumerable<ITutorialStep> TutorialSteps
        {
            get
            {
                // Each enumeration calls GetutorialStep on every entry again, in list order.
                foreach (var stepDefinition in steps)
                {
                    yield return stepDefinition.GetutorialStep();
                }
            }
        }
    }
}
