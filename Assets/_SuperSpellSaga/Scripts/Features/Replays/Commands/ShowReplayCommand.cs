/*
 * Starts a replay of a match or explains why it cannot. A null match or one of an unsupported
 * version gets the not-supported popup. A match that already holds a playable replay is loaded at
 * once; otherwise the match is fetched from the backend and checked again. Loading dispatches
 * LoadMatchSignal with a replay game mode built from the match's replay and the local player's
 * tag.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.Commands
{
    public class ShowReplayCommand : ICommand<MatchData, string>
    {
        public void Execute(MatchData match, string localPlayerUserTag)
        {
            if (match != null && match.IsVersionSupported())
            {
                if (match.HasPlayableReplay())
                {
                    ShowReplay(match, localPlayerUserTag);
                }
                else
                {
                    // The fetch is asynchronous: Then checks the response for a playable replay,
                    // and a failed request ends in the replay-not-found popup through Catch.
                    GetMatchBackendRequest.SendRequest(match.Id, true)
                        .Then(response =>
                        {
                            if (response.HasPlayableReplay())
                            {
                                ShowReplay(response, localPlayerUserTag);
                            }
                            else
                            {
                                // A fetched match that still lacks a playable replay is treated as
                                // not supported, not as not found.
                                ShowNotSupportedPopup();
                            }
                        })
                        .Catch(OnRequestFailed);
                }
            }
            else
            {
                ShowNotSupportedPopup();
            }
        }

        private void ShowReplay(MatchData match, string localPlayerUserTag)
        {
            var replayMode = new ReplayGameMode(match.Replay, localPlayerUserTag);

            // Participants come from the replay mode's own creator, called with null and the
            // Replay match type.
            var parameters = new MatchLoadParameters(replayMode, replayMode.MatchParticipantCreator.CreateMatchParticipants(null, EMatchTypes.Replay));
            GlobalContext.GetSignal<LoadMatchSignal>().Dispatch(parameters);
        }

        private void OnRequestFailed(Exception exception)
        {
            // Any request exception is reported the same way, as a match that was not found.
            OnMatchNotFound();
        }

        private void OnMatchNotFound()
        {
            // Both popups share one layout, a localized header, message and a single OK button,
            // and differ only in their text keys.
            var context = new PopUpDialogContext();
            context.HeaderText = new LocalizedText("label_replayNotFound_popUpHeader");
            context.MessageText = new LocalizedText("label_replayNotFound_popUpDesc");
            context.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok));
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<UISystem.Common.Dialogs.PopupDialog>(context);
        }

        private void ShowNotSupportedPopup()
        {
            var context = new PopUpDialogContext();
            context.HeaderText = new LocalizedText("label_replayNotSupported_popUpHeader");
            context.MessageText = new LocalizedText("label_replayNotSupported_popUpDesc");
            context.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok));
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<UISystem.Common.Dialogs.PopupDialog>(context);
        }
    }
}
