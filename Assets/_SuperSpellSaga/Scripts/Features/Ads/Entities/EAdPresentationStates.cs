/*
 * Stages an ad presentation passes through, from confirmation to playback to done.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Ads.Entities
{
    public enum EAdPresentationStates
    {
        None,
        Confirmation,
        PlaybackIntro,
        Playing,
        PlaybackOutro,
        WaitingForClose,
        Done,
    }
}
