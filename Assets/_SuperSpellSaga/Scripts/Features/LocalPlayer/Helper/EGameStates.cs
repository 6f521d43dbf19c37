/*
 * Top-level game phases: loading, main menu, match.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper
{
    public enum EGameStates
    {
        Loading,
        MainMenu,
        Match
    }
}
