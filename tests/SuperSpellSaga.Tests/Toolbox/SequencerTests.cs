using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.Sequencing.Steps;
using Xunit;

namespace SuperSpellSaga.Tests.Toolbox
{
    /// <summary>
    /// The result-screen sequencer with the game's own steps.
    /// </summary>
    public class SequencerTests
    {
        [Fact]
        public void StepsRunInOrderAndFinishOnce()
        {
            var sequencer = new Sequencer();
            sequencer.AddStep(new DelayStep(0.5f, true));
            sequencer.AddStep(new DelayStep(0.5f, true));
            int finished = 0;
            sequencer.OnSequenceFinished += () => finished++;

            sequencer.Start();
            sequencer.Update(0.5f);
            Assert.True(sequencer.IsRunning);
            sequencer.Update(0.5f);

            Assert.False(sequencer.IsRunning);
            Assert.Equal(1, finished);
        }

        [Fact]
        public void SkippingStopsAtAStepThatRefuses()
        {
            var sequencer = new Sequencer(new ISequenceStep[]
            {
                InfinityStep.Instance,
                new DelayStep(10f, true),
                BreakpointStep.Instance,
                new DelayStep(10f, true)
            });
            sequencer.Start();

            sequencer.SkipSteps();
            Assert.True(sequencer.IsRunning);

            // The breakpoint finishes on its update; the delay after it can be skipped again.
            sequencer.Update(0f);
            sequencer.SkipSteps();
            Assert.False(sequencer.IsRunning);
        }

        [Fact]
        public void SkippingPastANotSkippableDelayWaitsForIt()
        {
            var sequencer = new Sequencer(new ISequenceStep[] { new DelayStep(1f, false) });
            sequencer.Start();

            sequencer.SkipSteps();
            Assert.True(sequencer.IsRunning);
            sequencer.Update(1f);
            Assert.False(sequencer.IsRunning);
        }
    }
}
