/*
 * Runs single tutorial steps' Execute coroutines to their end without the engine, by calling
 * MoveNext until it returns false. The tests check which signals a step dispatches and how many
 * frames it yields. Each test adds its listeners to the shared GlobalContext's signals and removes
 * them in finally blocks, so no listener stays on for later tests even when the step throws.
 */
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Pling;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Tutorial
{
    /// <summary>
    /// Tutorial steps run as coroutines: what they tell the game and how long they last.
    /// </summary>
    [Collection("GlobalContext")]
    public class TutorialStepTests
    {
        [Fact]
        public void PlingStepMarksTheTargetFoundWhenTheStepRuns()
        {
            RectTransform target = null;
            // The target is given as a getter, so the step reads it when it runs rather than when
            // it is built; at build time it is still null.
            var step = new PlingTutorialStep(EPlingShapes.Circle, EPlingScalingModes.Max, () => target);
            // The target only exists after the step was built, as when earlier steps open a dialog.
            target = new GameObject("spell", typeof(RectTransform)).GetComponent<RectTransform>();
            target.sizeDelta = new Vector2(120f, 80f);
            target.position = new Vector3(3f, 4f, 0f);

            var shown = new List<TutorialPlingData>();
            System.Action<TutorialPlingData> listener = data => shown.Add(data);
            GlobalContext.GetSignal<ShowPlingSignal>().AddListener(listener);
            try
            {
                // The coroutine runs inside try so the listener is removed even if the step
                // throws.
                Run(step.Execute(null));
            }
            finally
            {
                GlobalContext.GetSignal<ShowPlingSignal>().RemoveListener(listener);
            }

            var pling = Assert.Single(shown);
            Assert.Equal(EPlingShapes.Circle, pling.Shape);
            Assert.Equal(EPlingScalingModes.Max, pling.ScalingMode);
            // The pling's position is the target's world position reduced to x and y, and its size
            // is the target's sizeDelta.
            Assert.Equal(new Vector2(3f, 4f), pling.Position);
            Assert.Equal(new Vector2(120f, 80f), pling.Size);
        }

        [Fact]
        public void DelegatedStepLastsAsLongAsItsCoroutine()
        {
            var trace = new List<string>();
            // A local iterator that yields twice and records each stretch it runs, which makes the
            // step's length visible.
            IEnumerator Routine()
            {
                trace.Add("first");
                yield return null;
                trace.Add("second");
                yield return null;
                trace.Add("done");
            }

            var frames = Run(new DelegatedTutorialStep(Routine).Execute(null));

            // Two yields give two frames: Run counts each MoveNext that returns true, and the
            // final MoveNext that runs to the end counts none.
            Assert.Equal(2, frames);
            Assert.Equal(new[] { "first", "second", "done" }, trace);
        }

        [Fact]
        public void GridSpellDetailsStepSwitchesTheDialogInOneFrame()
        {
            const bool enabled = true;
            var received = new List<bool>();
            System.Action<bool> listener = value => received.Add(value);
            GlobalContext.GetSignal<SetGridSpellDetailsDialogEnabledSignal>().AddListener(listener);
            int frames;
            try
            {
                frames = Run(new SetGridSpellDetailsEnabledTutorialStep(enabled).Execute(null));
            }
            finally
            {
                GlobalContext.GetSignal<SetGridSpellDetailsDialogEnabledSignal>().RemoveListener(listener);
            }

            // Zero frames: the step dispatches its signal and ends without ever yielding.
            Assert.Equal(0, frames);
            Assert.Equal(new[] { enabled }, received);
        }

        /// <summary>
        /// Runs a step's coroutine to its end and counts the frames it waited.
        /// </summary>
        private static int Run(IEnumerator routine)
        {
            // A yield makes MoveNext return true and counts as one frame; the call that finishes
            // the coroutine returns false and is not counted. Yielded values are ignored, so a
            // yielded wait object also counts as a single frame.
            int frames = 0;
            while (routine.MoveNext())
            {
                frames++;
            }
            return frames;
        }
    }
}
