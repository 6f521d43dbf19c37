/*
 * Registers the replay service for a match. When the configured game mode has RecordReplay set,
 * the service also gets a recorder that starts recording at bind time and is finalized by
 * FinalizeReplayCommand when MatchFinishedSignal fires.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Replays.Commands;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays
{
    public class MatchReplayConfig : IConfigEntry
    {
        public void Bind(GameUtilities.Communication.Registries.api.IBinder binder)
        {
            var service = new MatchReplayService();
            if (GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.RecordReplay)
            {
                service.MatchRecoder = new MatchRecorder();
                service.MatchRecoder.StartRecording();
                binder.SignalBinder.BindParameterlessCommand(GlobalContext.GetSignal<MatchFinishedSignal>(), new FinalizeReplayCommand(service.MatchRecoder));
            }

            // This command is bound whether or not recording is on, and so is the service, which
            // keeps MatchRecoder null when the mode does not record.
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<MatchStartedSignal>(), new SetFightStatusCommand());

            binder.BindService(service);
        }
    }
}
