/*
 * Loading step that loads a UI prefab from Resources and instantiates it. Every Canvas under the
 * instance is then pointed at the UI camera held by IMatchCameraModel.
 */
using GameUtilities.Communication.Registries.impl;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading.LoadingSteps
{
    public class UIPrefabLoadingStep : ILoadingStep
    {
        private readonly string prefabPath;

        public UIPrefabLoadingStep(string prefabPath)
        {
            this.prefabPath = prefabPath;
        }

        public IEnumerator Execute()
        {
            ResourceRequest request = Resources.LoadAsync(this.prefabPath);
            yield return request;
            yield return null;

            GameObject projector = Object.Instantiate(request.asset) as GameObject;
            // true includes inactive children, so canvases that start hidden also get the camera.
            Canvas[] canvasList = projector.GetComponentsInChildren<Canvas>(true);

            Camera uiCamera = GlobalContext.GetModel<IMatchCameraModel>().UICamera;
            foreach (Canvas canvas in canvasList)
            {
                canvas.worldCamera = uiCamera;
            }
        }
    }
}
