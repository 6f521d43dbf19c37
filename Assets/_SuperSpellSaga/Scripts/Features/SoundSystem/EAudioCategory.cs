/*
 * Audio categories, with All at 0 ahead of background and effect.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem
{
    public enum EAudioCategory
    {
        All,

        Background,

        Effect
    }
}
