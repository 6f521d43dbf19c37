/*
 * A character effect that can be switched on or off.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Components
{
    public interface ICharacterEffect
    {
        void SetEnabled(bool enabled);
    }
}
