using System;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Pling;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General
{
    /// <summary>
    /// Shows a pling marker over a target that is looked up when the step runs, so the target may
    /// be created or moved by the steps before it.
    /// </summary>
    public class PlingTutorialStep : ITutorialStep
    {
        private readonly EPlingShapes shape;
        private readonly EPlingScalingModes scalingMode;
        private readonly Func<RectTransform> targetProvider;

        public PlingTutorialStep(EPlingShapes shape, EPlingScalingModes scalingMode, Func<RectTransform> targetProvider)
        {
            this.shape = shape;
            this.scalingMode = scalingMode;
            this.targetProvider = targetProvider;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            GlobalContext.GetSignal<ShowPlingSignal>().Dispatch(TutorialPlingData.Create(shape, scalingMode, targetProvider()));
            yield break;
        }
    }
}
