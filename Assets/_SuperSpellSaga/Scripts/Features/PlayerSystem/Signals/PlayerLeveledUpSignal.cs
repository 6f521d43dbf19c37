/*
 * Declares an empty signal type whose listeners receive one PlayerLevelUpVO payload.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals
{
    using Features.PlayerSystem.VOs;
    using UnityUtilities.Communication.Signals.impl;

    public class PlayerLeveledUpSignal : Signal<PlayerLevelUpVO>
    {
    }
}
