/*
 * Builds a new AudioPlayerOptions from the saved game options and installs it on
 * AudioPlayerService. Each category is read from the key "vol_" plus its enum name, such as
 * vol_Effect, with a default of 1 when nothing is stored.
 */
using Assets._SuperSpellSaga.Scripts.Features.Options;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using GameUtilities.Communication.Commands.api;
using Galbezo.Scripts.Logger;
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem
{
    /// <summary>
    /// This command loads the audio config from the game options.
    /// </summary>
    public class LoadAudioConfigCommand : ICommand
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(LoadAudioConfigCommand));

        public void Execute()
        {
            GameOptionsService optionsService = GameUtilities.Communication.Registries.impl.GlobalContext.GetService<GameOptionsService>();
            // Enum.GetValues includes All, so the master volume is loaded along with the
            // per-category values.
            var categories = (EAudioCategory[])Enum.GetValues(typeof(EAudioCategory));

            var audioPlayerOptions = new AudioPlayerOptions();
            foreach (var category in categories)
            {
                var volume = optionsService.GetOption("vol_" + category, 1f);
                audioPlayerOptions.SetVolume(category, volume);
            }

            // Replacing the options does not call UpdateVolume, so sounds already playing keep
            // their volume until the next volume change.
            GameUtilities.Communication.Registries.impl.GlobalContext.GetService<AudioPlayerService>().AudioPlayerOptions = audioPlayerOptions;
            LOGGER.LogInfo("Audio-Config loaded!");
        }
    }
}
