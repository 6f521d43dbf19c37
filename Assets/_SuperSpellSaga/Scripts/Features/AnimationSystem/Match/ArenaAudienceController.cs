/*
 * Plays crowd reactions during matches whose game mode has an audience. Awake listens only for
 * MatchStartedSignal; on match start in an audience mode, it starts the atmosphere sound and
 * subscribes to the damage, heal, block, cast and match-finished signals. Each handler picks a
 * ClipCollection from the local-player or opponent set and passes it to one of the PlayClip
 * overloads. One overload picks a clip at random; the other picks the clip whose
 * RequiredPercentage best matches the event value as a fraction of max hitpoints. The final
 * PlayClip applies the clip's Chance and a shared cooldown that only clips with Overrides can cut
 * through. OnDestroy removes every listener and stops both audio handles.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.AnimationSystem.Match
{
    public class ArenaAudienceController : MonoBehaviour
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ArenaAudienceController));

        /// <summary>
        /// Cooldown in seconds after an effect clip starts; during it a new clip is dropped unless
        /// it has Overrides set.
        /// </summary>
        [SerializeField] private float minDelayBetweenPlay = 3;
        [SerializeField] private AAudioProvider atmosphereProvider;

        /// <summary>
        /// localPlayerClips is used when the player involved in the event is the local player, and
        /// opponentClips is used otherwise.
        /// </summary>
        [SerializeField] private AudioClips localPlayerClips;
        [SerializeField] private AudioClips opponentClips;
        [SerializeField] private ClipCollection drawClip;

        [System.Serializable]
        private class AudioClips
        {
            public ClipCollection DealDamage;
            public ClipCollection ReceiveDamage;
            public ClipCollection ReceiveHeal;
            public ClipCollection BlockSpell;

            public ClipCollection KillerCast;
            public ClipCollection SuicideCast;
            public ClipCollection BlockKillerCast;

            public ClipCollection Victory;
        }

        [System.Serializable]
        private class ClipCollection
        {
            public List<Clip> Clips;
        }

        [System.Serializable]
        private class Clip
        {
            /// <summary>
            /// A chosen clip plays only when a uniform draw in 0..1 is at most this value, so 1
            /// always plays and 0.3 plays about three times in ten.
            /// </summary>
            [Range(0, 1)] public float Chance;

            /// <summary>
            /// Lowest event fraction of max hitpoints at which this clip qualifies in the
            /// percentage-based PlayClip; for example, 0.25 needs at least 25 damage against 100
            /// max hitpoints.
            /// </summary>
            [Range(0, 1)] public float RequiredPercentage;

            public bool Overrides;

            public AAudioProvider AudioProvider;
        }

        /// <summary>
        /// Starting at float.MinValue puts the first clip outside any cooldown, because MinValue
        /// plus a few seconds is still far below Time.time.
        /// </summary>
        private float lastPlayTimestamp = float.MinValue;

        /// <summary>
        /// audioHandle tracks only the latest effect clip, which an override stops;
        /// atmosphereAudioHandle tracks the background sound started at match start.
        /// </summary>
        private AudioPlayerHandle audioHandle;
        private AudioPlayerHandle atmosphereAudioHandle;

        private void Awake()
        {
            GlobalContext.GetSignal<MatchStartedSignal>().AddListener(OnMatchStarted);
        }

        private void OnMatchStarted()
        {
            // Gameplay listeners are added only in audience modes, so matches without an audience
            // play no reactions at all.
            if (GlobalContext.GetModel<MatchConfiguration.IMatchConfigurationModel>().GameMode.HasAudience)
            {
                if (atmosphereProvider != null)
                {
                    var clip = atmosphereProvider.GetAudioClip();
                    // PlaySound is called with the Background category and an extra true argument,
                    // and the handle is kept so the sound can be stopped at match end or on
                    // destroy.
                    atmosphereAudioHandle =
                        GlobalContext.GetService<AudioPlayerService>().PlaySound(clip, EAudioCategory.Background, true);
                }


                GlobalContext.GetSignal<PlayerReceivedDamageSignal>().AddListener(OnPlayerReivedDamage);
                GlobalContext.GetSignal<PlayerReceivedHealSignal>().AddListener(OnPlayerReivedHeal);

                GlobalContext.GetSignal<SpellBlockedSignal>().AddListener(OnSpellBlocked);
                GlobalContext.GetSignal<SpellCastFinishedSignal>().AddListener(OnSpellCastFinished);

                GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(OnMatchFinished);
            }
        }

        protected void OnDestroy()
        {
            GlobalContext.GetSignal<MatchStartedSignal>().RemoveListener(OnMatchStarted);
            GlobalContext.GetSignal<PlayerReceivedDamageSignal>().RemoveListener(OnPlayerReivedDamage);
            GlobalContext.GetSignal<PlayerReceivedHealSignal>().RemoveListener(OnPlayerReivedHeal);

            GlobalContext.GetSignal<SpellBlockedSignal>().RemoveListener(OnSpellBlocked);
            GlobalContext.GetSignal<SpellCastFinishedSignal>().RemoveListener(OnSpellCastFinished);

            GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinished);

            StopAudio(ref audioHandle);
            StopAudio(ref atmosphereAudioHandle);
        }

        private void OnMatchFinished(MatchResultVO result)
        {
            if (atmosphereAudioHandle != null)
            {
                GlobalContext.GetService<AudioPlayerService>().StopSound(atmosphereAudioHandle);
            }

            // A draw uses the shared drawClip; otherwise the winner's side decides, so a local win
            // plays localPlayerClips.Victory.
            if (result.IsDraw)
            {
                PlayClip(drawClip);
            }
            else
            {
                PlayClip(GetAudioClipsForPlayer(result.Winner).Victory);
            }
        }

        private void OnSpellCastFinished(SpellCastVO cast)
        {
            // Only spells tagged as attacks can start a killer or suicide reaction.
            if (!cast.Spell.HasMeta(EEffectMetaInformation.Attack))
            {
                return;
            }

            SuperSpellPlayer targetPlayer = null;
            // A self-harming spell counts as a suicide when the caster has fewer hitpoints than
            // the cast power (for example 5 hitpoints against power 8). Otherwise any opponent
            // whose hitpoints are at or below the power becomes the target, and with several such
            // opponents the last one in the list wins.
            if (cast.Spell.HasMeta(EEffectMetaInformation.SelfHarming) && cast.Caster.Hitpoints < cast.CastPower)
            {
                targetPlayer = cast.Caster;
            }
            else
            {
                var opponents = GlobalContext.GetService<PlayerService>().GetOpponents(cast.Caster);

                foreach (var opponent in opponents)
                {
                    if (cast.CastPower >= opponent.Hitpoints)
                    {
                        targetPlayer = opponent;
                    }
                }
            }

            if (targetPlayer != null)
            {
                ClipCollection clipCollection = null;

                // Both collections are taken from the caster's side, so a kill by the local player
                // plays localPlayerClips.KillerCast.
                if (targetPlayer == cast.Caster)
                {
                    clipCollection = GetAudioClipsForPlayer(cast.Caster).SuicideCast;
                }
                else
                {
                    clipCollection = GetAudioClipsForPlayer(cast.Caster).KillerCast;
                }

                PlayClip(clipCollection);
            }
        }

        private void OnSpellBlocked(DamageBlockVO blockVo)
        {
            var audioClipCollection = GetAudioClipsForPlayer(blockVo.DamageVo.Target);
            
            // This branch catches a block that turned a lethal hit into a survivable one. For
            // example, with 10 hitpoints, an original damage of 12 and a remaining damage of 4,
            // BlockKillerCast plays. Otherwise a complete block plays a BlockSpell clip scaled by
            // original damage over max hitpoints.
            if (blockVo.OriginalDamage >= blockVo.DamageVo.Target.Hitpoints && blockVo.DamageVo.Damage < blockVo.DamageVo.Target.Hitpoints)
            {
                PlayClip(audioClipCollection.BlockKillerCast);
            }
            else if (blockVo.IsBlockedCompletely)
            {
                PlayClip(audioClipCollection.BlockSpell, blockVo.OriginalDamage, blockVo.DamageVo.Target.MaxHitpoints);
            }
        }

        private AudioClips GetAudioClipsForPlayer(SuperSpellPlayer player)
        {
            return player.IsLocalPlayer ? localPlayerClips : opponentClips;
        }

        private void PlayClip(ClipCollection clipCollection)
        {
            // An empty collection plays nothing; the int overload of Random.Range excludes its
            // maximum, so the index stays within 0..Count-1.
            if (clipCollection.Clips.Count > 0)
            {
                var index = Random.Range(0, clipCollection.Clips.Count);
                var clip = clipCollection.Clips[index];

                PlayClip(clip);
            }
        }

        private void PlayClip(ClipCollection clipCollection, int eventValue, int comparingValue)
        {
            // The fraction stays 0 when comparingValue is 0, which avoids a division by zero; only
            // clips with a RequiredPercentage of 0 or less can then qualify.
            var playedPercentage = 0f;

            if (comparingValue != 0)
            {
                playedPercentage = (float) eventValue / comparingValue;
            }

            // This chooses the clip with the highest RequiredPercentage that does not exceed the
            // fraction. For example, 30 damage against 100 max hitpoints gives 0.3; with clips at
            // 0.1, 0.25 and 0.5 the differences are 0.2, 0.05 and negative, so 0.25 is chosen.
            // Because the comparison is strict, the earlier clip wins a tie.
            var diff = float.MaxValue;
            Clip bestMatchingClip = null;

            foreach (var clip in clipCollection.Clips)
            {
                var clipDiff = playedPercentage - clip.RequiredPercentage;

                if (clipDiff >= 0 && clipDiff < diff)
                {
                    diff = clipDiff;
                    bestMatchingClip = clip;
                }
            }

            if (bestMatchingClip != null)
            {
                PlayClip(bestMatchingClip);
            }
        }

        private void PlayClip(Clip clip)
        {
            // A missing provider is logged and returns before the chance roll and the cooldown
            // check, so lastPlayTimestamp is left unchanged.
            if (clip.AudioProvider == null)
            {
                LOGGER.LogWarning("Audio Provider is null!");
                return;
            }

            if (Random.Range(0, 1f) > clip.Chance)
            {
                return;
            }

            // During the cooldown, a clip with Overrides stops the current effect sound and plays
            // anyway, and other clips are dropped. A clip lost to the chance roll never reaches
            // this check.
            if (Time.time < lastPlayTimestamp + minDelayBetweenPlay)
            {
                if (clip.Overrides)
                {
                    StopAudio();
                }
                else
                {
                    return;
                }
            }

            // Every play that gets here, overrides included, restarts the cooldown from now.
            lastPlayTimestamp = Time.time;
            audioHandle = GlobalContext.GetService<AudioPlayerService>()
                .PlaySound(clip.AudioProvider.GetAudioClip(), EAudioCategory.Effect);
        }

        private void StopAudio()
        {
            if (audioHandle != null)
            {
                GlobalContext.GetService<AudioPlayerService>().StopSound(audioHandle);
                audioHandle = null;
            }
        }

        private void OnPlayerReivedDamage(DamageResult damageVo)
        {
            // Damage to a non-local target plays the dealer's DealDamage set, and damage to the
            // local player plays its ReceiveDamage set. Both are scaled by SourceDamage over the
            // target's max hitpoints.
            if (!damageVo.Target.IsLocalPlayer)
            {
                PlayClip(GetAudioClipsForPlayer(damageVo.DamageDealer).DealDamage, damageVo.SourceDamage,
                    damageVo.Target.MaxHitpoints);
            }
            else
            {
                PlayClip(GetAudioClipsForPlayer(damageVo.Target).ReceiveDamage, damageVo.SourceDamage,
                    damageVo.Target.MaxHitpoints);
            }
        }

        private void OnPlayerReivedHeal(PlayerHealVO healVo)
        {
            // Heals are scaled by the amount actually healed over max hitpoints, using the healed
            // player's side.
            PlayClip(GetAudioClipsForPlayer(healVo.Player).ReceiveHeal, healVo.ActualPower,
                healVo.Player.MaxHitpoints);
        }

        /// <summary>
        /// Passing by ref lets the call clear the caller's own field, so OnDestroy can reset both
        /// audioHandle and atmosphereAudioHandle through the same code.
        /// </summary>
        private void StopAudio(ref AudioPlayerHandle handle)
        {
            if (handle != null)
            {
                GlobalContext.GetService<AudioPlayerService>().StopSound(handle);
                handle = null;
            }
        }
    }
}
