using System;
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
        public static void RunUntil(Func<bool> until, string failure = "No reply within 10 seconds.")
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(10);
            while (!until())
            {
                Assert.True(DateTime.UtcNow < deadline, failure);
                Engine.Frame();
                System.Threading.Thread.Sleep(5);
            }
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
