/*
 * Coroutine view that moves a spell icon from its grid cell to a target position. It takes the
 * icon from the spell definition and the start point from the owner's grid projector. It then
 * eases the position along an animation curve and snaps to the target at the end.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
    public class CastedSpellVisualizer : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private AnimationCurve moveCurve;

        [SerializeField]
        private Image spellIcon;

        #endregion

        #region Methods

        public IEnumerator ShowCast(SpellEntryAttachment spellEntry, Vector3 targetPosition)
        {
            spellIcon.sprite = spellEntry.Spell.SpellDefinition.Visuals.Icon;
            var gridModel = GlobalContext.GetModel<IGridModel>();
            // The grid is looked up by the owner of the entry's grid, so the start point is on
            // that player's grid.
            var grid = gridModel.GridProjector.GetGrid(spellEntry.GridEntry.Grid.Owner);
           

            var startPosition = grid.GetWorldPosition(spellEntry.GridEntry.Coordinates);
            // The move lasts as long as the time of the curve's last key, in seconds. The curve
            // needs at least one key.
            var duration = moveCurve[moveCurve.length - 1].time;
            this.transform.position = startPosition;
            var currentDuration = 0f;
            // Because the test is <=, the loop can run once more after reaching the duration. For
            // example, a duration of 0.5 at 60 frames per second takes about 31 frames.
            while (currentDuration <= duration)
            {
                // The curve value is the blend factor. Vector3.Lerp clamps it to the range 0 to 1,
                // so the icon stays between the start and the target.
                var t = this.moveCurve.Evaluate(currentDuration);
                this.transform.position = Vector3.Lerp(startPosition, targetPosition, t);
                currentDuration += Time.deltaTime;
                yield return null;
            }
            // Snaps to the exact target, since the last frame's elapsed time is unlikely to land
            // exactly on the curve's end.
            this.transform.position = targetPosition;
        }
        #endregion
    }
}
