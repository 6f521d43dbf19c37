/*
 * Draws a token card: the token's icon, an optional lifetime timer, and the event visuals and
 * audio set up for the owner's side. SetToken clears the previous token first, detaching every
 * TokenEventVisualizer and TokenEventAudioPlayer it created, then builds new ones from the
 * local-player or opponent config. On each frame Update turns the token's elapsed lifetime ticks,
 * plus the part of the current tick already passed, into a fill fraction for the timer material.
 * The timer is hidden when no token is on the grid.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.View;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers
{
    public class TokenCardVisualizer : MonoBehaviour
    {
        #region Inspector Variables

        [SerializeField]
        private SpriteRenderer icon;
        [SerializeField]
        private SpriteRenderer timer;
        [SerializeField]
        private SpriteMask timerMask;
        [SerializeField]
        private Transform foregroundVisualsContainer;
        [SerializeField]
        private Transform backgroundVisualsContainer;

        #endregion

        #region Private Variables

        private readonly List<TokenEventVisualizer> eventVisualizers = new List<TokenEventVisualizer>();
        private readonly List<TokenEventAudioPlayer> eventAudioPlayers = new List<TokenEventAudioPlayer>();

        private TokenEntryAttachment token;

        #endregion

        #region Public Methods

        public void SetToken(TokenEntryAttachment token)
        {
            ClearToken();

            this.token = token;
            icon.sprite = token.Definition.Icon;

            // Tokens without a lifetime keep the timer object inactive; otherwise the mask reuses
            // the icon sprite, so the timer fill takes the icon's shape.
            if (token.Definition.LifeTime == ETokenLifeTimes.None)
            {
                timer.gameObject.SetActive(false);
            }
            else
            {
                timer.gameObject.SetActive(true);
                timerMask.sprite = token.Definition.Icon;
            }

            Setup(token);

            // The timer renderer starts disabled until Update computes a non-zero fraction.
            SetTimer(0);
        }

        public void ClearToken()
        {
            foreach (var visualizer in eventVisualizers)
            {
                visualizer.Detach();
            }

            eventVisualizers.Clear();

            foreach (var audioPlayer in eventAudioPlayers)
            {
                audioPlayer.Detach();
            }

            eventAudioPlayers.Clear();

            // With token null, Update takes its else branch and keeps the timer hidden.
            token = null;
        }

        #endregion

        #region Private Methods

        private void Setup(TokenEntryAttachment token)
        {
            var definition = token.Definition.MatchDefinition;
            // The owner's side picks the config, so the same token can look and sound different
            // for each player.
            var eventConfig = token.Owner.IsLocalPlayer ? definition.LocalPlayerEventConfig : definition.OpponentEventConfig;

            foreach (var visualizerConfig in eventConfig.Visuals)
            {
                var visualizer = new TokenEventVisualizer(visualizerConfig, foregroundVisualsContainer);
                visualizer.AttachTo(token);

                eventVisualizers.Add(visualizer);
            }

            foreach (var audioConfig in eventConfig.Audio)
            {
                var player = new TokenEventAudioPlayer(audioConfig);
                player.AttachTo(token);

                eventAudioPlayers.Add(player);
            }
        }

        private void Update()
        {
            // All four must hold: a token, its grid entry, that entry being on the grid, and
            // lifetime updates being enabled.
            var hasEntry = token != null && token.GridEntry != null && token.GridEntry.IsOnGrid && token.UpdateLifeTime;
            if (hasEntry)
            {
                var matchModel = GlobalContext.GetModel<IMatchStateModel>();
                // While the match is paused or token updates are off, the timer keeps its last
                // value instead of resetting.
                if (!GlobalContext.GetModel<IMatchPauseModel>().IsPaused && GlobalContext.GetModel<ITokenModel>().UpdateTokens)
                {
                    // The fraction of a tick elapsed since the last tick, capped at 1 so the fill
                    // does not run past the next tick step.
                    var deltaSinceLastTick = Mathf.Min((Time.time - matchModel.LastTickTimeStamp) / MatchTypes.TICK_TIME, 1f);
                    // Total 10 ticks, 4 remaining and half a tick elapsed give (10 - 4 + 0.5) / 10
                    // = 0.65.
                    var percentage = (ObscuredFloat)((token.TotalLifeTimeTicks - token.RemainingLifeTimeTicks + deltaSinceLastTick) / token.TotalLifeTimeTicks);

                    SetTimer(percentage);
                }
            }
            else
            {
                SetTimer(0);
            }
        }

        private void SetTimer(float percentage)
        {
            // Exactly zero disables the renderer instead of setting a zero threshold.
            if (percentage == 0)
            {
                timer.enabled = false;
            }
            else
            {
                timer.enabled = true;
                // Reading material gives this renderer its own material instance, so the threshold
                // does not change other timers.
                timer.material.SetFloat("_Threshold", percentage);
            }
        }

        #endregion
    }
}
