/*
 * Writes the configured text to the Unity console prefixed with "[Tutorial Log] " and completes
 * without waiting a frame; for logText "intro" the console line reads "[Tutorial Log] intro".
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class LogTutorialStep : ITutorialStep
    {
        private readonly string logText;

        public LogTutorialStep(string logText)
        {
            this.logText = logText;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            Debug.Log($"[Tutorial Log] {logText}");
            yield break;
        }
    }
}
