/*
 * A match entrant with a player id, a separate result id that UpdateResultMatchPlayerId can
 * change, a profile, and a factory for its SuperSpellPlayer.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities
{
    public interface IMatchParticipant
    {
        int MatchPlayerId { get; }

        int ResultMatchPlayerId { get; }

        IPlayerProfile PlayerProfile { get; }

        SuperSpellPlayer Create();

        void UpdateResultMatchPlayerId(int newMatchPlayerId);
    }
}
