/*
 * Base visual for an entry on the grid. SetData moves the event listener from the previous entry
 * to the new one and forwards the entry to every child renderer. Each entry event is then routed
 * to a spawn, move or destroy hook by its event type. The generic subclass also casts the entry's
 * attachment to its own type and rewires the spell-chain and cast listeners, shaking and selecting
 * the entry while it is in a chain. Pool hands the object back to its grid visualizer, or destroys
 * it when there is none.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Serialization;

using UnityUtilities.UI.api;
using UnityUtilities.UI.impl;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;

using Object = UnityEngine.Object;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Models;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers
{
    public abstract class AGridEntryVisualizer : ARendererComponent<IGridEntry>
    {
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the other field name when a scene or
        /// prefab loads.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("foreground")]
        private Transform foregroundAnchor;

        [SerializeField]
        [FormerlySerializedAs("background")]
        private Transform backgroundAnchor;

        [SerializeField]
        protected GridEntryAnimator animator;


        public Transform ForegroundAnchor => foregroundAnchor;
        public GridEntryAnimator Animator => animator;
        public Transform BackgroundAnchor => backgroundAnchor;

        public IGridEntry GridEntry { get; private set; }
        /// <summary>
        /// Set from outside. When it is null, Pool destroys the object instead of returning it.
        /// </summary>
        public GridVisualizer GridVisualizer { get; set; }

        /// <summary>
        /// The visualization model that contains all data for a specific grid projection e.g. one for the player, one for the mini grid...
        /// </summary>
        protected GridVisualizationModel visualizationModel { get; private set; }
        /// <summary>
        /// Changed only through SetVisualizationModel; SetData leaves it as it is.
        /// </summary>
        public GridVisualizationModel VisualizationModel => visualizationModel;


        public override void SetData(IGridEntry data)
        {
            // This is null on first use, so there is no previous listener to remove.
            if (GridEntry != null)
            {
                GridEntry.EventSignal.RemoveListener(OnEntryEventOccured);
            }

            GridEntry = data;

            // The listener on the previous entry is removed above before one is added to the new entry.
            GridEntry.EventSignal.AddListener(OnEntryEventOccured);

            // Auto assign data to children, to have them auto set their visualizationModel attribute
            IRenderer<IGridEntry>[] childRenderers = GetComponentsInChildren<IRenderer<IGridEntry>>(true);
            foreach(IRenderer<IGridEntry> renderer in childRenderers)
            {
                // Casting to object makes this a reference comparison between the interface and
                // this component.
                if (renderer != (object)this)
                {
                    renderer.SetData(GridEntry);
                }
            }
        }

        public void SetVisualizationModel(GridVisualizationModel model)
        {
            visualizationModel = model;
        }

        /// <summary>
        /// Returns the encapsulated distance between the grid position and the UI position of this <see cref="IGridEntry"/>
        /// </summary>
        public float GetDistanceToEntryPosition()
        {
            // Measures from the world position of the entry's cell to where this object is now.
            // For example, a cell at (2,0,0) and the object at (2,1,0) give 1.
            if (GridEntry != null && GridEntry.IsOnGrid)
            {
                return Vector3.Distance(GridVisualizer.GetWorldPosition(GridEntry.Coordinates), transform.position);
            }

            // With no entry, or with an entry that is off the grid, the result is 0.
            return 0;
        }

        private void OnEntryEventOccured(IGridEntryEventVO eventVo)
        {
            // Any other event type falls through with no action, and each cast assumes the VO
            // matches its EventType.
            switch (eventVo.EventType)
            {
                case EGridEntryEventTypes.Spawn:
                    OnEntrySpawn((VOs.GridEntrySpawnEventVO)eventVo);
                    break;

                case EGridEntryEventTypes.Move:
                    OnEntryMove((VOs.GridEntryMoveEventVO)eventVo);
                    break;

                case EGridEntryEventTypes.Destroy:
                    OnEntryDestroy((VOs.GridEntryDestroyEventVO)eventVo);
                    break;
            }
        }


        /// <summary>
        /// These hooks are empty; subclasses override only the events they react to.
        /// </summary>
        protected virtual void OnEntrySpawn(VOs.GridEntrySpawnEventVO eventVo) { }

        protected virtual void OnEntryDestroy(VOs.GridEntryDestroyEventVO eventVo) { }

        protected virtual void OnEntryMove(VOs.GridEntryMoveEventVO eventVo) { }

        public void Pool()
        {
            if (GridVisualizer != null)
            {
                GridVisualizer.Pool(this);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }


    public abstract class AGridEntryVisualizer<T> : AGridEntryVisualizer where T : class, Scrolls.IGridEntryAttachment
    {
        /// <summary>
        /// Null when the entry's attachment is not a T.
        /// </summary>
        public T Attachment { get; private set; }


        [SerializeField]
        protected ConfigureableTransformShake shaker;


        /// <summary>
        /// Sealed, so subclasses customize through SetAttachment instead. Listeners are removed
        /// from the old attachment before base.SetData swaps the entry and Attachment is replaced.
        /// </summary>
        public sealed override void SetData(IGridEntry data)
        {
            if (Attachment != null)
            {
                Attachment.InteractionEventDispatcher.AddedToSpellChainSignal.RemoveListener(OnAddedToSpellChain);
                Attachment.InteractionEventDispatcher.RemovedFromSpellChainSignal.RemoveListener(OnRemovedFromSpellChain);
                Attachment.InteractionEventDispatcher.CastSignal.RemoveListener(OnCast);
            }

            base.SetData(data);
            // The as cast yields null for a mismatched type, and SetAttachment then dereferences
            // it, so the entry's attachment must be a T.
            Attachment = data.Attachment as T;
            SetAttachment(Attachment);
        }

        protected virtual void SetAttachment(T attachment)
        {
            // Listeners are added on every call; SetData removes those on the previous attachment.
            Attachment.InteractionEventDispatcher.AddedToSpellChainSignal.AddListener(OnAddedToSpellChain);
            Attachment.InteractionEventDispatcher.RemovedFromSpellChainSignal.AddListener(OnRemovedFromSpellChain);
            Attachment.InteractionEventDispatcher.CastSignal.AddListener(OnCast);
        }

        protected virtual void OnAddedToSpellChain(ISpellChain spellChain)
        {
            // The second flag is true only when this entry is the first in the chain, the one
            // where the chain started.
            animator.SetSelected(true, spellChain.First.Equals(Attachment.GridEntry));
            shaker.StartShaking();
        }

        protected virtual void OnRemovedFromSpellChain()
        {
            shaker.StopShaking();
            // Both selection flags are cleared together with the shaking.
            animator.SetSelected(false, false);
        }

        /// <summary>
        /// Does nothing by default; the mini visualizers override it.
        /// </summary>
        protected virtual void OnCast(ISpellChain spellChain, ObscuredInt executionTurn) { }
    }
}
