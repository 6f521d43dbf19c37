/*
 * Visual for a character status effect: activate, deactivate or break.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views
{
    public interface ICharacterStatusEffectVisualizer
    {
        void Activate();
        void Deactivate();
        void Break();
    }
}
