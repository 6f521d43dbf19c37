/*
 * Tracks interactability, set per calling object and read back as one bool.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers
{
    public interface IInteractionController
    {
        bool IsInteractable();

        void SetInteractable(object caller, bool isInteractable);
    }
}
