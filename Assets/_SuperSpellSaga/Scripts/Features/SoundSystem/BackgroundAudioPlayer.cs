/*
 * Drives the arena's background music through AudioPlayerService in response to global match,
 * arena, level-up and scene signals. ArenaCreated stores the arena, and it has to arrive before
 * MatchStarted reads that arena. MatchStarted picks a random background provider and starts its
 * first track and the optional noise, both looping in the Background category. When the local
 * player levels up, the match track is swapped for that level's track at the same playback
 * position, with fades. When a match ends, the loops are stopped and a won or lost track fades in.
 * The scene-change handler stops the handles and resets them and the arena to null.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using System;
using UnityEngine;

using static GameUtilities.Communication.Registries.impl.GlobalContext;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem
{
    /// <summary>
    /// This class handles the background audio for an arena.
    /// </summary>
    public class BackgroundAudioPlayer : IService, IDisposable
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(BackgroundAudioPlayer));

        [SerializeField]
        private AAudioProvider menuAudio;
        private ArenaDefinition arenaDefinition;

        // PLAYER HANLDES
        AudioPlayerHandle menuHandle;
        /// <summary>
        /// Handle of the current looping match track; it is replaced on every level-up.
        /// </summary>
        AudioPlayerHandle matchHanlde;
        /// <summary>
        /// Handle of the arena's looping noise; it stays unset when the arena has no noise.
        /// </summary>
        AudioPlayerHandle noiseHanlde;
        AudioPlayerHandle matchResultHandle;

        /// <summary>
        /// Provider chosen at match start; the clip index used from it follows the local player's
        /// level.
        /// </summary>
        AAudioProvider currentMatchAudioProvider;

        public BackgroundAudioPlayer()
        {
            GlobalContext.Signals.Get<MatchStartedSignal>().AddListener(OnMatchStarted);
            GlobalContext.Signals.Get<MatchFinishedSignal>().AddListener(OnMatchFinished);
            GlobalContext.Signals.Get<ArenaCreatedSignal>().AddListener(OnArenaCreated);
            GlobalContext.Signals.Get<PlayerLeveledUpSignal>().AddListener(OnPlayerLevelUp);
            GlobalContext.Signals.Get<BeforeChangingSceneSignal>().AddListener(OnBeforeChangingScene);
        }

        /// <summary>
        /// Unsubscribes exactly the handlers the constructor registered.
        /// </summary>
        public void Dispose()
        {
            GlobalContext.Signals.Get<MatchStartedSignal>().RemoveListener(OnMatchStarted);
            GlobalContext.Signals.Get<MatchFinishedSignal>().RemoveListener(OnMatchFinished);
            GlobalContext.Signals.Get<ArenaCreatedSignal>().RemoveListener(OnArenaCreated);
            GlobalContext.Signals.Get<PlayerLeveledUpSignal>().RemoveListener(OnPlayerLevelUp);
            GlobalContext.Signals.Get<BeforeChangingSceneSignal>().RemoveListener(OnBeforeChangingScene);
        }

        /// <summary>
        /// Stops only the match track; the noise track and the stored handle are left as they are.
        /// </summary>
        public void StopCurrentBackgroundMusic()
        {
            if (matchHanlde == null)
            {
                return;
            }
            GetService<AudioPlayerService>().StopSound(matchHanlde);
        }

        private void OnArenaCreated(ArenaDefinition arenaDefinition)
        {
            // Sanity check, it shouldn't be playing a match if we are loading
            // another arena
            if (matchHanlde != null)
            {
                // StopSound ignores a handle that is already stopped, so a leftover handle from an
                // earlier match does no harm.
                GetService<AudioPlayerService>().StopSound(matchHanlde);
            }

            this.arenaDefinition = arenaDefinition;
        }

        private void OnMatchStarted()
        {
            // Random.Range with ints excludes the maximum, so any index of the provider array can
            // be chosen. Clip 0 matches level 1 in the level-up mapping below.
            int randomIndex = UnityEngine.Random.Range(0, arenaDefinition.BackgroundAudioProvider.Length);
            currentMatchAudioProvider = arenaDefinition.BackgroundAudioProvider[randomIndex];
            matchHanlde = GetService<AudioPlayerService>().PlaySound(currentMatchAudioProvider.GetAudioClip(0), EAudioCategory.Background, loop: true);

            // Background noise is optional per arena.
            if (arenaDefinition.BackgroundNoise != null)
            {
                noiseHanlde = GetService<AudioPlayerService>().PlaySound(arenaDefinition.BackgroundNoise.GetAudioClip(), EAudioCategory.Background, loop: true);
            }
        }

        private void OnMatchFinished(MatchSystem.VOs.MatchResultVO result)
        {
            AudioPlayerService audioPlayerService = GetService<AudioPlayerService>();
            audioPlayerService.StopSound(matchHanlde);
            audioPlayerService.StopSound(noiseHanlde);

            audioPlayerService.SweepAudioVolume(matchHanlde, 0f, 2f, stopOnFinish: true);
            audioPlayerService.SweepAudioVolume(noiseHanlde, 0f, 1f, stopOnFinish: true);

            // The won track plays only when the match is not a draw and the local player is the
            // winner; draws and losses use the lost provider.
            AAudioProvider provider = null;
            // Play Match result audio
            if (!result.IsDraw && result.Winner.IsLocalPlayer)
            {
                provider = arenaDefinition.WonAudioProvider;
            } 
            else
            {
                provider = arenaDefinition.LostAudioProvider;
            }

            // The result track does not loop, so the service's timer stops it. It starts at volume
            // 0 and fades up to its definition volume over 1.5 s.
            if (provider != null)
            {
                AAudioDefinition wonAudioClip = provider.GetAudioClip();
                matchResultHandle = audioPlayerService.PlaySound(wonAudioClip, EAudioCategory.Background, loop: false);
                audioPlayerService.SetAudioVolume(matchResultHandle, 0);
                audioPlayerService.SweepAudioVolume(matchResultHandle, wonAudioClip.Volume, 1.5f, stopOnFinish: false);
            }
        }

        private void OnPlayerLevelUp(PlayerLevelUpVO playerLevelData)
        {
            if (!playerLevelData.Player.IsLocalPlayer)
            {
                return;
            }

            if(currentMatchAudioProvider == null)
            {
                LOGGER.LogError("currentMatchAudioProvider == null, ArenaPrefab: '{0}'", arenaDefinition.name);
                return;
            }

            // Levels map to clips starting from 1, so level 3 uses index 2. A level below 1 or
            // beyond the provider's count is logged and ignored.
            int audioProviderIndex = (int)playerLevelData.NewLevel - 1;
            if (audioProviderIndex < 0 || currentMatchAudioProvider.Count <= audioProviderIndex)
            {
                LOGGER.LogError("Index out of boungs, index: '{0}', AudioProvider: '{1}'", audioProviderIndex, currentMatchAudioProvider.name);
                return;
            }

            AudioPlayerService audioService = GetService<AudioPlayerService>();

            // The old track fades out over 4 s and is then stopped. Meanwhile the new track starts
            // at volume 0 and fades to 0.5 over 3 s, so the two overlap. The old position is
            // applied only if it fits within the new clip; otherwise SetAudioTrackPosition leaves
            // the position where PlaySound started it.
            float currentTimestamp = audioService.GetAudioTrackPosition(matchHanlde);
            audioService.SweepAudioVolume(matchHanlde, 0 , 4 ,stopOnFinish: true);
            matchHanlde = audioService.PlaySound(currentMatchAudioProvider.GetAudioClip(audioProviderIndex), EAudioCategory.Background, loop: true);
            audioService.SetAudioTrackPosition(matchHanlde, currentTimestamp);
            audioService.SetAudioVolume(matchHanlde, 0);
            audioService.SweepAudioVolume(matchHanlde, 0.5f, 3, stopOnFinish: false);
        }

        private void OnBeforeChangingScene()
        {
            AudioPlayerService audioService = GetService<AudioPlayerService>();
            // StopSound returns early for null or stopped handles, so each handle can be passed
            // either way. Clearing the arena means the next match needs a new ArenaCreated first.
            audioService.StopSound(matchResultHandle);
            audioService.StopSound(matchHanlde);
            audioService.StopSound(noiseHanlde);
            matchResultHandle = null;
            matchHanlde = null;
            noiseHanlde = null;
            arenaDefinition = null;
        }
    }
}
