using System;
using System.IO;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using RSG;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests
{
    /// <summary>
    /// Runs the engine stand-in's frames until an answer arrives, for tests that wait on the player loop.
    /// </summary>
    internal static class Frames
    {
        public static void RunUntil(Func<bool> until, string failure = "No reply within a minute.")
        {
            // Wall-clock room for a loaded machine: only a real failure trips it, a passing wait ends sooner.
            DateTime deadline = DateTime.UtcNow.AddSeconds(60);
            while (!until())
            {
                Assert.True(DateTime.UtcNow < deadline, failure);
                Engine.Frame();
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Taps the object at the player's tap path once it has been there and taken taps for half
        /// a second, as the player's taps do.
        /// </summary>
        public static void Tap(string path)
        {
            GameObject target = null;
            int shown = 0;
            RunUntil(() => (shown = (target = Taps.Find(path)) != null && Taps.TakesTaps(target) ? shown + 1 : 0) > 30, path + " was not there to tap.");
            Taps.Tap(target);
            Engine.Frame();
        }

        /// <summary>The label's localized text at the player's path, as the player prints it (null: not there).</summary>
        public static string Shown(string path)
        {
            GameObject text = Taps.Find(path);
            return text == null ? null : Taps.Describe(typeof(LocalizedTextComponent).GetField("localizedText", System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.NonPublic).GetValue(text.GetComponent<LocalizedTextComponent>()));
        }

        /// <summary>The dialog of the type that is open, if any.</summary>
        public static T Open<T>() where T : ADialog
        {
            return UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault(dialog => dialog.IsOpen);
        }

        /// <summary>The lines, as standard input gives them to the player, run until the condition holds.</summary>
        public static void Play(Func<bool> until, int frames, params string[] lines)
        {
            Taps taps = new Taps(new StringReader(string.Join("\n", lines)));
            for (int frame = 0; frame < frames && !until(); frame++)
            {
                Engine.Frame();
                taps.Deliver();
                // The backend stand-in answers on its own thread.
                System.Threading.Thread.Sleep(2);
            }
            Assert.True(until(), "Not reached by: " + string.Join(" | ", lines));
        }

        public static void Play(Func<bool> until, params string[] lines)
        {
            Play(until, 3000, lines);
        }

        public static T Wait<T>(IPromise<T> promise)
        {
            T result = default(T);
            Exception failure = null;
            bool done = false;
            promise.Then(value => { result = value; done = true; }).Catch(ex => { failure = ex; done = true; });
            RunUntil(() => done);
            if (failure != null)
            {
                throw failure;
            }
            return result;
        }
    }
}
