/*
 * Intro view with all behaviour inherited unchanged from BasePvPMatchIntroView.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro
{
    public class PvBMatchIntroView : BasePvPMatchIntroView
    {
    }
}
