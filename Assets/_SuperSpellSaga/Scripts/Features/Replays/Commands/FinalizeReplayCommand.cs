/*
 * Execute stops the recording of the MatchRecorder passed to the constructor.
 */
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.Commands
{
    public class FinalizeReplayCommand : ICommand
    {
        private readonly MatchRecorder recorder;

        public FinalizeReplayCommand(MatchRecorder recorder)
        {
            this.recorder = recorder;
        }

        public void Execute()
        {
            recorder.StopRecording();
        }
    }
}
