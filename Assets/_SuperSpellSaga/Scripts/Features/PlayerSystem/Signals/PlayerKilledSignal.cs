/*
 * Declares an empty signal type whose listeners receive one SuperSpellPlayer.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals
{
    using UnityUtilities.Communication.Signals.impl;

    public class PlayerKilledSignal : Signal<SuperSpellPlayer>
    {
    }
}
