/*
 * Writes every category's volume from the given options into the game options, using the same
 * "vol_" plus enum name keys that LoadAudioConfigCommand reads.
 */
using Assets._SuperSpellSaga.Scripts.Features.Options;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using GameUtilities.Communication.Commands.api;
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem
{
    /// <summary>
    /// This command saves the audio config to the game options.
    /// </summary>
    public class SaveAudioConfigCommand : ICommand<AudioPlayerOptions>
    {
        public void Execute(AudioPlayerOptions audioPlayerOptions)
        {
            var optionsService = GameUtilities.Communication.Registries.impl.GlobalContext.GetService<GameOptionsService>();
            // All is one of the enum values, so the master volume is stored alongside the category
            // volumes.
            var categories = (EAudioCategory[])Enum.GetValues(typeof(EAudioCategory));

            foreach (var category in categories)
            {
                var volume = audioPlayerOptions.GetVolume(category);
                optionsService.SetOption("vol_" + category, volume);
            }

            Debug.Log("[SaveAudioConfigCommand] Audio Config saved!");
        }
    }
}
