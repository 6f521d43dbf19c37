using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Stops the sound an AudioSpellEffect handed over to it, if any, and finishes at once with
    /// success.
    /// </summary>
    public class StopAudioSpellEffect : ASpellEffect
    {
        public AudioPlayerHandle AudioPlayerHandle { get; set; }

        public override void Execute(SpellCastVO castVo)
        {
            if (AudioPlayerHandle != null)
            {
                GlobalContext.GetService<AudioPlayerService>().StopSound(AudioPlayerHandle);
                AudioPlayerHandle = null;
            }

            FinishExecution(DefaultSpellEffectResult.Success);
        }

        /// <summary>
        /// The clone holds no handle.
        /// </summary>
        public override ISpellEffect Clone()
        {
            return new StopAudioSpellEffect();
        }
    }
}
