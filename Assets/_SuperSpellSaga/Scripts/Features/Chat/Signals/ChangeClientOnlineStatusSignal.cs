/*
 * A signal carrying a player status and an optional message; the one-argument Dispatch sends null
 * as the message.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.Signals
{
    public class ChangeClientOnlineStatusSignal : Signal<EPlayerStatus, string>
    {
        public void Dispatch(EPlayerStatus status)
        {
            Dispatch(status, null);
        }
    }
}
