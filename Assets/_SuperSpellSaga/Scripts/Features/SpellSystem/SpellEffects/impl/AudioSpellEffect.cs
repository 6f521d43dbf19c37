/*
 * Effect that starts a sound from a SpellAudioDefinition through the global AudioPlayerService and
 * finishes at once, without waiting for the clip to end. When a StopAudioSpellEffect is supplied,
 * the playing handle is handed to it so that effect can end the sound later.
 */
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    public class AudioSpellEffect : ASpellEffect
    {
        private readonly SpellAudioDefinition spellAudioDefinition;
        private readonly StopAudioSpellEffect stopAudioSpellEffect;

        /// <summary>
        /// Set by each Execute; it holds its default value until the first call.
        /// </summary>
        private AudioPlayerHandle audioHandle;
        
        /// <summary>
        /// Forces the handle hand-off even for non-repeating sounds.
        /// </summary>
        public bool KillAlways { get; set; }

        public AudioSpellEffect(SpellAudioDefinition spellAudioDefinition, StopAudioSpellEffect stopAudioSpellEffect = null)
        {
            this.spellAudioDefinition = spellAudioDefinition;
            this.stopAudioSpellEffect = stopAudioSpellEffect;
        }

        public override void Execute(SpellCastVO castVo)
        {
            // A missing definition or provider is not an error: the effect still reports success
            // and plays nothing.
            if (spellAudioDefinition == null)
            {
                FinishExecution(DefaultSpellEffectResult.Success);
                return;
            }

            if (spellAudioDefinition.AudioProvider == null)
            {
                FinishExecution(DefaultSpellEffectResult.Success);
                return;
            }

            var audioDefinition = spellAudioDefinition.AudioProvider.GetAudioClip();

            var duration = audioDefinition.AudioClip.length;

            AudioPlayerService service = GlobalContext.GetService<AudioPlayerService>();
            audioHandle = service.PlaySound(audioDefinition, spellAudioDefinition.Repeat);

            if (stopAudioSpellEffect != null)
            {
                // A one-shot sound is handed over only when KillAlways is set; a repeating sound
                // is always handed over.
                if (KillAlways || spellAudioDefinition.Repeat)
                {
                    stopAudioSpellEffect.AudioPlayerHandle = audioHandle;
                }
            }
            
            FinishExecution(DefaultSpellEffectResult.Success);
        }

        public AudioPlayerHandle GetAudioHandle()
        {
            return audioHandle;
        }

        public override ISpellEffect Clone()
        {
            // The copy gets only the definition, so it has no stop effect and KillAlways is false.
            return new AudioSpellEffect(spellAudioDefinition);
        }
    }
}
