/*
 * Moves a path marker across the local player's grid by tweening a container transform from one
 * listed cell to the next. AnimatePath copies the path into a reused list, parents the given
 * visualizer under the container on the Tutorial sorting layer, and starts MoveAlongPath,
 * returning its Coroutine so callers can yield on one full pass. MoveAlongPath spreads the
 * duration over grid steps and waits on the visualizer's OnStart, on OnCoordinateReached after
 * each cell, and on OnEnd. runningCoroutine holds the pass in progress, so starting a new pass
 * stops the old one.
 */
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Core;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Schema;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals.Match;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.UI.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial
{
    public class GridPathAnimator : MonoBehaviour
    {
        [SerializeField]
        private AnimationCurve moveCurve;
        [SerializeField]
        private Transform visualsContainer;

        private Coroutine runningCoroutine;

        private IGameGrid grid => GlobalContext.GetService<GridService>().GetLocalPlayerGrid();

        private readonly List<GridCoordinates> coordinateList = new List<GridCoordinates>();

        public Coroutine AnimatePath (GridPathAnimationVO animationData, IGridPathVisualizer visuals, int loopCount)
        {
            // Cancels the pass still in progress so it does not keep moving the shared container
            // alongside the new one.
            if (this.runningCoroutine != null)
            {
                this.StopCoroutine(this.runningCoroutine);
            }
            
            // The list is reused across calls; the coroutine iterates this copy, which this class
            // owns.
            this.coordinateList.Clear();
            this.coordinateList.AddRange(animationData.Coordinates);

            if (this.coordinateList.Count > 0)
            {
                visuals.transform.SetParent(this.visualsContainer.transform, false);
                visuals.transform.gameObject.SetSortingLayerInHierarchy("Tutorial", true);

                // The start delay applies only when loopCount is 0, so repeat passes begin
                // immediately. Example: a Delay of 1.5 waits 1.5 s with loopCount 0 and 0 s with
                // loopCount 2.
                this.runningCoroutine = this.StartCoroutine(this.MoveAlongPath(this.coordinateList, animationData.Duration, visuals,
                    loopCount == 0 ? animationData.Delay : 0));
            }
            else
            {
                // An empty path still returns a Coroutine, which ends at once, so callers that
                // yield on the result have something to wait on.
                this.runningCoroutine = this.StartCoroutine(this.EmptyCoroutine());
            }

            return this.runningCoroutine;
        }

        private IEnumerator EmptyCoroutine ()
        {
            yield break;
        }

        private IEnumerator MoveAlongPath (IList<GridCoordinates> coordinates,
                                           float duration,
                                           IGridPathVisualizer visuals,
                                           float delay)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            GridCoordinates startCoordinate = coordinates[0];
            GridCoordinates previousCoordinate = startCoordinate;
            GridCoordinates tempCoordinate;

            // stepCount sums the Manhattan distances between consecutive coordinates; the first
            // iteration compares the start with itself and adds 0. Example: (0,0), (0,3), (2,3)
            // gives 3 + 2 = 5 steps.
            int stepCount = 0;
            foreach (GridCoordinates coordinate in coordinates)
            {
                tempCoordinate = coordinate;
                stepCount += Mathf.Abs(tempCoordinate.X - previousCoordinate.X);
                stepCount += Mathf.Abs(tempCoordinate.Y - previousCoordinate.Y);
                previousCoordinate = tempCoordinate;
            }

            // Example: 5 steps over a 2 s duration gives 0.4 s per step.
            float timePerStep = duration / stepCount;

            SuperSpellPlayer player = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
            GridVisualizer gridVisualizer = GlobalContext.GetModel<IGridModel>().GridProjector.GetGrid(player);

            // Set the start position
            this.visualsContainer.position = gridVisualizer.GetWorldPosition(startCoordinate);

            // The visualizer finishes its start hook, and the first coordinate counts as reached,
            // before any movement begins.
            yield return this.StartCoroutine(visuals.OnStart());
            yield return this.StartCoroutine(visuals.OnCoordinateReached());

            // Each move from one listed coordinate to the next lasts timePerStep, starting from
            // wherever the container currently is.
            for (int i = 1; i < coordinates.Count; i++)
            {
                GridCoordinates coordinate = coordinates[i];

                Vector3 startPosition = this.visualsContainer.position;
                Vector3 targetPosition = gridVisualizer.GetWorldPosition(coordinate);

                float currentDuration = 0;
                // Time advances by Time.deltaTime each frame; moveCurve maps the normalized t onto
                // the Lerp between the segment's start and its target.
                while (currentDuration < timePerStep)
                {
                    float t = currentDuration / timePerStep;
                    this.visualsContainer.transform.position = Vector3.Lerp(startPosition, targetPosition, this.moveCurve.Evaluate(t));
                    currentDuration += Time.deltaTime;

                    yield return null;
                }

                yield return this.StartCoroutine(visuals.OnCoordinateReached());
            }

            yield return this.StartCoroutine(visuals.OnEnd());
            // Cleared only when a pass ends normally, so a later AnimatePath call does not try to
            // stop a finished coroutine.
            this.runningCoroutine = null;
        }
    }
}
