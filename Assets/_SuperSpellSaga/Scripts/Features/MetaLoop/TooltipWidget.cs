/*
 * Shows a header and description tooltip next to an anchor point and hides it on a later finished
 * input. Show fills the texts, moves the widget to the anchor's height, rebuilds its layout,
 * restarts the animator and plays Show. It then registers with the input observer, remembering the
 * current input version. OnInput hides the tooltip when an input finishes with a different
 * version, so input carrying the version captured at Show does not close it. Hide plays the hide
 * animation and unregisters, as does OnDestroy.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Input;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class TooltipWidget : MonoBehaviour, IInputListener
    {
        [SerializeField] private LocalizedTextComponent nameTxt = null;
        [SerializeField] private LocalizedTextComponent descriptionTxt = null;
        [SerializeField] private RectTransform anchor = null;
        [SerializeField] private Animator animator = null;
        [SerializeField] private UILayouter layouter = null;

        /// <summary>
        /// Input version captured in Show; finished input carrying this version does not hide the
        /// tooltip.
        /// </summary>
        private int showInputVersion = 0;
        private Vector2 currentAnchorPosition = Vector2.zero;
        private bool isVisible = false;
        
        public void Show(Vector2 anchorPosition, ILocalizedText headerTxt, ILocalizedText description)
        {
            // A repeated Show at the same anchor while visible is ignored and does not restart the
            // animation. A different anchor re-shows the tooltip with the new texts.
            if (this.isVisible && anchorPosition == this.currentAnchorPosition)
            {
                return;
            }

            this.currentAnchorPosition = anchorPosition;
            this.isVisible = true;
            
            this.nameTxt.SetText(headerTxt);
            this.descriptionTxt.SetText(description);

            // Only the y coordinate follows the anchor, and x stays where it was. The Vector2 cast
            // drops z, so the next line puts local z back to 0.
            var myPos = (Vector2)this.transform.position;
            myPos.y = anchorPosition.y;
            this.transform.position = myPos;
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, 0f);
            
            // Rebuilt after the new texts are set, so the size fits them before the show animation
            // starts.
            this.layouter.RebuildLayout(true);
            
            // Rebind returns the animator to its default state, so Show plays from the start even
            // if a hide animation was still running.
            this.animator.Rebind();
            // The arrow or anchor RectTransform goes to the exact anchor point, both x and y,
            // while the body only matched y.
            this.anchor.position = anchorPosition;
            this.animator.SetTrigger(AnimatorParameters.Show);
            
            var observer = GlobalContext.GetService<InputService>().Observer;
            this.showInputVersion = observer.GetInputVersion();
            observer.AddListener(this);
        }
        
        public void Hide(bool instant)
        {
            this.isVisible = false;
            
            if(instant)
            {
                this.animator.SetTrigger(AnimatorParameters.HideInstant);
            }
            else
            {
                this.animator.SetTrigger(AnimatorParameters.Hide);
            }

            GlobalContext.GetService<InputService>().Observer.RemoveListener(this);
        }
        
        public void OnInput(InputEvent eventData)
        {
            // Only finished inputs count. An input whose version equals the one captured in Show
            // is skipped, and any other finished input plays the animated hide.
            if(eventData.Phase == EInputPhases.Finished && this.showInputVersion != eventData.InputVersion)
            {
                this.Hide(false);
            }
        }
        
        protected void OnDestroy()
        {
            // Unregisters in case the widget is destroyed while still visible and listening.
            GlobalContext.GetService<InputService>().Observer.RemoveListener(this);
        }
        
        private static class AnimatorParameters
        {
            /// <summary>
            /// Parameter hashes are computed once and shared by every instance, instead of hashing
            /// the names on each trigger.
            /// </summary>
            public static readonly int HideInstant = Animator.StringToHash("HideInstant");
            public static readonly int Hide = Animator.StringToHash("Hide");
            public static readonly int Show = Animator.StringToHash("Show");
        }
    }
}
