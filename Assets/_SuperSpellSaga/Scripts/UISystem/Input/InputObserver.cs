/*
 * Turns raw touch and mouse presses and releases into InputEvent signals for registered listeners.
 * Process does nothing when capture is off or nobody listens; otherwise it reads touches and the
 * three mouse buttons. Each start gets a new id stored under a key for its finger or button, and
 * the matching finish looks that id up. PropagateEvent raycasts through the current EventSystem to
 * pick a target and bumps inputVersion around each press, so listeners can tell presses apart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Input
{
    public class InputObserver
    {
        private readonly Signal<InputEvent> eventSignal;
        private readonly List<RaycastResult> raycastResults;
        private readonly PointerEventData pointerEventData;
        /// <summary>
        /// Maps a finger or button key to the id handed out at its start; entries are overwritten
        /// by the next start on that key and never removed.
        /// </summary>
        private readonly Dictionary<int, int> idLookUp;

        public bool CaptureInput { get; set; }
        /// <summary>
        /// Incremented before a Started event and after a Finished one, so for a single press,
        /// start and finish share a version; e.g. from 0, a start dispatches 1, its finish 1, and
        /// the next start 3.
        /// </summary>
        private int inputVersion;
        /// <summary>
        /// Starts at 1, so real ids never equal the -1 reported for a finish without a recorded
        /// start.
        /// </summary>
        private int nextId = 1;

        public InputObserver()
        {
            this.CaptureInput = true;
            this.pointerEventData = new PointerEventData(EventSystem.current);
            this.raycastResults = new List<RaycastResult>();
            this.eventSignal = new Signal<InputEvent>();
            this.idLookUp = new Dictionary<int, int>(5);
        }

        public void AddListener (IInputListener listener)
        {
            this.eventSignal.AddListener(listener.OnInput);
        }

        public void RemoveListener (IInputListener listener)
        {
            this.eventSignal.RemoveListener(listener.OnInput);
        }

        public void Process ()
        {
            if (this.CaptureInput == false || this.eventSignal.ListenerCount == 0)
            {
                return;
            }

            if (UnityEngine.Input.touchSupported == true)
            {
                this.ProcessTouchInput();
            }
            if (UnityEngine.Input.mousePresent == true)
            {
                this.ProcessMouseInput();
            }
        }

        public int GetInputVersion ()
        {
            return this.inputVersion;
        }

        private void ProcessMouseInput ()
        {
            // Unity numbers the left, right and middle buttons 0, 1 and 2.
            for (var i = 0; i < 3; i++)
            {
                if (UnityEngine.Input.GetMouseButtonDown(i) == true)
                {
                    var inputId = this.StartInput(i, false);
                    this.PropagateEvent(inputId, EInputPhases.Started, UnityEngine.Input.mousePosition);
                }
                // Checked separately from the down test, so a press and release in the same frame
                // give both events, start first.
                if (UnityEngine.Input.GetMouseButtonUp(i) == true)
                {
                    var inputId = this.FinishInput(i, false);
                    this.PropagateEvent(inputId, EInputPhases.Finished, UnityEngine.Input.mousePosition);
                }
            }
        }

        private void ProcessTouchInput ()
        {
            for (var i = 0; i < UnityEngine.Input.touchCount; i++)
            {
                var touch = UnityEngine.Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    // The finger id is used as the key, so a touch keeps its id even if its index
                    // shifts while held.
                    var inputId = this.StartInput(touch.fingerId, true);
                    this.PropagateEvent(inputId, EInputPhases.Started, touch.position);
                }
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    var inputId = this.FinishInput(touch.fingerId, true);
                    this.PropagateEvent(inputId, EInputPhases.Finished, touch.position);
                }
            }
        }

        private void PropagateEvent (int inputId, EInputPhases phase, Vector2 position)
        {
            var eventSystem = EventSystem.current;
            this.pointerEventData.position = position;
            // RaycastAll fills the reused results list; the first entry with a GameObject becomes
            // the target, or the target stays null if nothing was hit.
            eventSystem.RaycastAll(this.pointerEventData, this.raycastResults);

            var targetObject = default(GameObject);
            for (var i = 0; i < this.raycastResults.Count; i++)
            {
                var result = this.raycastResults[i];

                if (result.gameObject != null)
                {
                    targetObject = result.gameObject;
                    break;
                }
            }

            if (phase == EInputPhases.Started)
            {
                this.inputVersion++;
            }

            var inputEvent = new InputEvent
            {
                Id = inputId,
                InputVersion = this.inputVersion,
                Phase = phase,
                Position = position,
                Target = targetObject
            };
            // Listeners see the version before a finish increments it.
            this.eventSignal.Dispatch(inputEvent);

            if (phase == EInputPhases.Finished)
            {
                this.inputVersion++;
            }
        }

        private int StartInput (int inputTypeId, bool isTouch)
        {
            var id = this.nextId++;
            var inputIdKey = this.GetInputIdKey(inputTypeId, isTouch);
            this.idLookUp[inputIdKey] = id;

            return id;
        }

        private int FinishInput (int inputTypeId, bool isTouch)
        {
            int id;
            var inputIdKey = this.GetInputIdKey(inputTypeId, isTouch);
            if (this.idLookUp.TryGetValue(inputIdKey, out id) == false)
            {
                // A finish whose key was never started reports id -1.
                id = -1;
            }

            return id;
        }

        private int GetInputIdKey (int inputTypeId, bool isTouch)
        {
            // Touch keys are offset by 100, so for non-negative finger ids a finger never shares a
            // key with mouse buttons 0 to 2.
            return isTouch == false ? inputTypeId : inputTypeId + 100;
        }
    }
}
