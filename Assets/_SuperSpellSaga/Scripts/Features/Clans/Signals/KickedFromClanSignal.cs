/*
 * A signal with no parameters. OnPlayerKicked dispatches it just before ClanLeftSignal, after
 * clearing the clan.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Signals
{
    public class KickedFromClanSignal : Signal
    {
        
    }
}
