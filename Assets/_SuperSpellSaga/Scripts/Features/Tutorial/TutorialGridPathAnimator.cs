/*
 * Drives the tutorial's looping path hint on top of GridPathAnimator. The show and hide signals,
 * subscribed in Start, call ShowPath and HidePath. ShowPath restarts an endless loop of passes and
 * listens for the local player's spell chain updates. Selecting the first tile hides the hint;
 * locking in an empty chain brings it back; locking in a chain that has tiles removes it until the
 * next show signal.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial
{
    public class TutorialGridPathAnimator : GridPathAnimator
    {
        [SerializeField]
        private TutorialGridPathVisualizer visualizer;

        private bool isDestroyed;
        private GridPathAnimationVO pathData;

        private void Start ()
        {
            GlobalContext.GetSignal<ShowGridPathSignal>().AddListener(this.OnShowGridPath);
            GlobalContext.GetSignal<HideGridPathSignal>().AddListener(this.OnHideGridPath);
        }

        protected void OnDestroy ()
        {
            // Marks the object destroyed so a later HidePath call skips coroutines and the
            // visualizer. The spell chain listener is removed here too, because it stays attached
            // while the path is shown or only partly hidden.
            this.isDestroyed = true;

            GlobalContext.GetSignal<ShowGridPathSignal>().RemoveListener(this.OnShowGridPath);
            GlobalContext.GetSignal<HideGridPathSignal>().RemoveListener(this.OnHideGridPath);
            GlobalContext.GetSignal<SpellChainUpdatedSignal>().RemoveListener(this.OnSpellChainUpdated);
        }

        public void ShowPath (GridPathAnimationVO path)
        {
            // Kept so OnSpellChainUpdated can restart the same hint after a lock-in with an empty
            // chain.
            this.pathData = path;
            // Stops every coroutine on this component, including the current loop, the pass it is
            // yielding on and that pass's nested hook coroutines.
            this.StopAllCoroutines();
            this.StartCoroutine(this.LoopPath(this.pathData));
            // Removing before adding keeps the handler from being attached twice when ShowPath is
            // called repeatedly.
            GlobalContext.GetSignal<SpellChainUpdatedSignal>().RemoveListener(this.OnSpellChainUpdated);
            GlobalContext.GetSignal<SpellChainUpdatedSignal>().AddListener(this.OnSpellChainUpdated);
        }

        public void HidePath (bool completely)
        {
            if (!this.isDestroyed)
            {
                this.StopAllCoroutines();
                this.visualizer.Hide();
            }

            // A partial hide keeps the listener, so a later lock-in can show the path again.
            if (completely)
            {
                GlobalContext.GetSignal<SpellChainUpdatedSignal>().RemoveListener(this.OnSpellChainUpdated);
            }
        }

        private void OnSpellChainUpdated (ISpellChain spellChain, EActionTypes actionType)
        {
            if (!spellChain.Owner.IsLocalPlayer)
            {
                return;
            }

            if (actionType == EActionTypes.Select)
            {
                // The chain has just reached one tile, so the hint hides but the listener stays
                // attached.
                if (spellChain.ChainLength == 1)
                {
                    this.HidePath(false);
                }
            }
            else if (actionType == EActionTypes.LockIn)
            {
                // A lock-in with an empty chain restarts the stored path with loopCount 0, so its
                // start delay plays again.
                if (spellChain.ChainLength == 0)
                {
                    this.ShowPath(this.pathData);
                }
                else
                {
                    // A lock-in with tiles ends the hint and drops the listener until the next
                    // ShowGridPathSignal.
                    this.HidePath(true);
                }
            }
        }
        
        private void OnHideGridPath ()
        {
            this.HidePath(true);
        }

        private void OnShowGridPath (GridPathAnimationVO data)
        {
            this.ShowPath(data);
        }

        private IEnumerator LoopPath (GridPathAnimationVO data)
        {
            int loopCount = 0;
            while (true)
            {
                // Yielding each pass's Coroutine makes a pass finish before the next starts, and
                // the rising loopCount limits the delay to the first pass. The loop only ends
                // through StopAllCoroutines.
                yield return this.AnimatePath(data, this.visualizer, loopCount);
                loopCount++;
            }
        }
    }
}
