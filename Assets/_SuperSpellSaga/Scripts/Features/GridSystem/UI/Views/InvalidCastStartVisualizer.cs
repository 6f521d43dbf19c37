/*
 * Shows a hint at the grid cell where an invalid cast started and hides it later. It subscribes to
 * three global signals in Start and unsubscribes in OnDestroy. An invalid cast start places the
 * hint at that cell's world position on the local player's grid. The end of grid input hides the
 * hint only if one is showing, and the end of the match hides it unconditionally.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views
{
    public class InvalidCastStartVisualizer : MonoBehaviour
    {
        [SerializeField]
        private InvalidCastStartHintWidget hintWidget;


        /// <summary>
        /// Set when a hint is shown, so the input-finished signal hides it only once per invalid
        /// cast.
        /// </summary>
        private bool invalidCastOngoing;


        private void Start()
        {
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<InvalidCastStartSignal>().AddListener(OnInvalidCastStart);
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<PlayerGridInputFinishedSignal>().AddListener(OnInputFinished);
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(OnMatchFinished);
        }

        protected void OnDestroy()
        {
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<InvalidCastStartSignal>().RemoveListener(OnInvalidCastStart);
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<PlayerGridInputFinishedSignal>().RemoveListener(OnInputFinished);
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinished);
        }

        private void OnInputFinished()
        {
            if (invalidCastOngoing)
            {
                invalidCastOngoing = false;

                hintWidget.Hide();
            }
        }

        private void OnInvalidCastStart(Tutorial.GridCoordinates coordinate)
        {
            invalidCastOngoing = true;

            SuperSpellPlayer player = GameUtilities.Communication.Registries.impl.GlobalContext.GetService<PlayerService>().GetLocalPlayer();
            // The coordinate is always mapped on the local player's grid, never on the opponent's.
            Vector3 position = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGridModel>().GridProjector.GetGrid(player).GetWorldPosition(coordinate);
            // Z is set to zero so the hint sits on one depth plane whatever the grid's depth.
            position.z = 0;

            hintWidget.Show(position);
        }

        private void OnMatchFinished(MatchResultVO result)
        {
            // This does not reset invalidCastOngoing, so a later input-finished signal still calls
            // Hide once more.
            hintWidget.Hide();
        }
    }
}
