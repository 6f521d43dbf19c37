/*
 * Loading step that loads a prefab from Resources by path and, one frame after the load,
 * instantiates it. The instance's MatchGridProjector component is stored as the grid model's
 * GridProjector.
 */
using GameUtilities.Communication.Registries.impl;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading.LoadingSteps
{
    public class GridLoadingStep : ILoadingStep
    {
        private readonly string prefabPath;

        public GridLoadingStep(string prefabPath)
        {
            this.prefabPath = prefabPath;
        }

        public IEnumerator Execute()
        {
            ResourceRequest request = Resources.LoadAsync(this.prefabPath);
            yield return request;
            yield return null;

            // The instance is cast to GameObject, and the following GetComponent expects a
            // MatchGridProjector on its root.
            GameObject projector = Object.Instantiate(request.asset) as GameObject;
            MatchGridProjector gridProjector = projector.GetComponent<MatchGridProjector>();
            GlobalContext.GetModel<IGridModel>().GridProjector = gridProjector;
        }
    }
}
