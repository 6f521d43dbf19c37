/*
 * Shows the casting effect for one player. SetPlayer subscribes to cast-start, cast-finish and
 * match-finished signals, and OnDestroy removes those listeners. When this player starts a cast,
 * the current cast is read from IMatchCastModel, the matching visualizer prefab is resolved
 * through SpellEffectService, and an instance is parented here and started. When the cast
 * finishes, or the match ends, the visualizer is told to finish, returned to PrefabPool, and the
 * reference is cleared.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
    public class CastEffectVisualizerController : MonoBehaviour, IPlayerView
    {
        #region Fields

        /// <summary>
        /// The visualizer for the current cast, or null when none is showing.
        /// </summary>
        private CastEffectVisualizer activeVisualizer;
        private SuperSpellPlayer owner;

        #endregion

        #region Methods

        protected void OnDestroy()
        {
            GlobalContext.GetSignal<SpellCastStartedSignal>().RemoveListener(OnCastStarted);
            GlobalContext.GetSignal<SpellCastFinishedSignal>().RemoveListener(OnCastFinished);
            GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinishd);
        }

        #endregion

        #region IPlayerView Interface
        public void SetPlayer(SuperSpellPlayer player)
        {
            this.owner = player;

            // Listeners are added only for a non-null player. The signals are global, so each
            // callback then filters by caster.
            if (this.owner != null)
            {
                GlobalContext.GetSignal<SpellCastStartedSignal>().AddListener(OnCastStarted);
                GlobalContext.GetSignal<SpellCastFinishedSignal>().AddListener(OnCastFinished);
                GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(OnMatchFinishd);
            }
        }
        #endregion

        /// <summary>
        /// Ending the match also ends any visible cast, so no effect stays up after the match.
        /// </summary>
        private void OnMatchFinishd(MatchResultVO result)
        {
            FinishCasting();
        }

        private void StartCasting(SpellCastVO cast)
        {
            // SpellEffectService picks the prefab for this spell and caster. A null result means
            // no effect is shown for the cast.
            var vPref = GlobalContext.GetService<SpellEffectService>().GetCastVisualizer(cast.Spell, cast.Caster);
            if (vPref != null)
            {
                this.activeVisualizer = GlobalContext.GetService<SpellEffectService>().GetVisualEffect(vPref);
                // Passing false keeps the effect's local transform values, so it sits relative to
                // this view.
                this.activeVisualizer.transform.SetParent(transform, false);
                this.activeVisualizer.StartCasting();
            }
        }


        /// <summary>
        /// Because the reference is cleared after pooling, a second call does nothing. For example,
        /// a cast finish followed by a match finish pools the visualizer only once.
        /// </summary>
        private void FinishCasting()
        {
            if (this.activeVisualizer != null)
            {
                this.activeVisualizer.FinishCasting();
                PrefabPool.Pool(activeVisualizer);
                this.activeVisualizer = null;
            }
        }
        #region Callback

        private void OnCastStarted(SpellCastVO castVo)
        {
            if (castVo.Caster == this.owner)
            {
                // The cast passed on is the one IMatchCastModel reports for the caster, not the
                // signal's own payload.
                var cast = GlobalContext.GetModel<IMatchCastModel>().GetCastingSpell(castVo.Caster);

                this.StartCasting(cast);
            }
        }

        private void OnCastFinished(SpellCastVO cast)
        {
            // Finish events from other players are ignored.
            if (cast.Caster == this.owner)
            {
                this.FinishCasting();
            }
        }
        #endregion
    }
}
