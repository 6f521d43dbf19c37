/*
 * Turns EasyTouch touches on the local player's grid into calls on the selection manager. A first
 * tap on a cell starts a selection, and a second tap within maxDoubleClickDuration is reported as
 * a multi-tap. A swipe into a different cell extends the selection while input is running, and
 * lifting the finger ends it. Touch handlers are attached only when the match starts, and are
 * detached when it finishes or the component is destroyed.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Registries = GameUtilities.Communication.Registries;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Components
{
    public class GridInputManager : MonoBehaviour
    {
        [SerializeField]
        private float maxDoubleClickDuration = 0.25f;

        /// <summary>
        /// Time.time of the last touch start on a valid cell; read by both the tap check and
        /// On_TouchUp.
        /// </summary>
        private float lastPointerDownTime;
        [SerializeField]
        private GridSelectionManager selectionManager;
        /// <summary>
        /// Cell under the finger; set to Undefined on touch up so the next swipe counts any cell as
        /// new.
        /// </summary>
        private GridCoordinates currentFocusCoordinate;

        private GridVisualizer gridVisualizer;
        private IMatchPlayerInputModel inputModel;

        private int tapCount;

        private void Start()
        {
            tapCount = 0;
            SuperSpellPlayer localPlayer = Registries.impl.GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
            gridVisualizer = Registries.impl.GlobalContext.GetModel<IGridModel>().GridProjector.GetGrid(localPlayer);
            inputModel = Registries.impl.GlobalContext.GetModel<IMatchPlayerInputModel>();
            Registries.impl.GlobalContext.GetSignal<StartMatchSignal>().AddListener(OnMatchStarted);
            Registries.impl.GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(OnMatchFinished);
        }

        private void OnMatchFinished(MatchResultVO result)
        {
            UnregisterFromEasyTouch();
        }

        protected void OnDestroy()
        {
            Registries.impl.GlobalContext.GetSignal<StartMatchSignal>().RemoveListener(OnMatchStarted);
            Registries.impl.GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinished);
            // Removing a handler that was never added does nothing to a C# event, so this is
            // harmless if the match never started.
            UnregisterFromEasyTouch();
        }

        private void RegisterAtEasyTouch()
        {
            EasyTouch.SetUICompatibily(true);
            EasyTouch.SetEnableUIDetection(true);
            EasyTouch.SetAutoUpdateUI(false);
            EasyTouch.SetEnableAutoSelect(false);
            
            EasyTouch.On_TouchStart += On_TouchStart;
            EasyTouch.On_TouchUp += On_TouchUp;
            EasyTouch.On_Swipe += On_Swipe;
        }

        private void UnregisterFromEasyTouch()
        {
            EasyTouch.On_TouchStart -= On_TouchStart;
            EasyTouch.On_TouchUp -= On_TouchUp;
            EasyTouch.On_Swipe -= On_Swipe;
        }

        private void OnMatchStarted()
        {
            RegisterAtEasyTouch();
        }

        private void On_TouchStart(Gesture gesture)
        {
            // A touch outside the grid is ignored for tapping, though currentFocusCoordinate still
            // receives the invalid coordinate.
            if (GetCoordinate(gesture, out currentFocusCoordinate))
            {
                float timeSinceLastTap = Time.time - lastPointerDownTime;
                lastPointerDownTime = Time.time;
                // Example: a tap at 1.00 s sets tapCount to 1 and calls UserActionDown. A tap at
                // 1.20 s is 0.20 s later, within 0.25 s, so tapCount reaches 2, UserActionMultiTap
                // is called and the count resets to 0 with no second UserActionDown.
                if (timeSinceLastTap <= maxDoubleClickDuration)
                {
                    tapCount++;
                    if (tapCount == 2)
                    {
                        selectionManager.UserActionMultiTap(currentFocusCoordinate, tapCount);
                        tapCount = 0;
                        return;
                    }
                }
                else
                {
                    tapCount = 1;
                    selectionManager.UserActionDown(currentFocusCoordinate);
                }
            }
        }
        
        private void On_Swipe(Gesture gesture)
        {
            if (GetCoordinate(gesture, out GridCoordinates coordinate))
            {
                // Fires only when the finger enters a cell other than the focused one, so staying
                // inside a cell does not repeat the selection.
                if (!currentFocusCoordinate.IsValid() || !coordinate.Equals(currentFocusCoordinate))
                {
                    // Focus moves only when the selection manager accepts the cell, so a rejected
                    // cell is tried again on the next swipe event.
                    if (inputModel.IsInputRunning && selectionManager.UserActionDown(coordinate))
                    {
                        currentFocusCoordinate = coordinate;
                    }
                }
            }
        }

        private bool GetCoordinate(Gesture gesture, out GridCoordinates coordinate)
        {
            Vector3 pointerPosition = gesture.GetTouchToWorldPoint(gesture.position);
            // Depth is dropped so the lookup works on the grid's 2D plane.
            pointerPosition.z = 0;
            coordinate = gridVisualizer.GetCoordinate(pointerPosition);
            return coordinate.IsValid();
        }

        private void On_TouchUp(Gesture gesture)
        {
            selectionManager.UserActionUp();
            currentFocusCoordinate = GridCoordinates.Undefined;
            // A touch held longer than the window restarts tap counting from zero.
            if (Time.time - lastPointerDownTime > maxDoubleClickDuration)
            {
                tapCount = 0;
            }
        }
    }
}
