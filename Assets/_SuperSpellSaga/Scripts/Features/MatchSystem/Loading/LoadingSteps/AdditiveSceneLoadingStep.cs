/*
 * Loading step that loads one scene additively through SceneManager.LoadSceneAsync. The step ends
 * when the async operation completes.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Constants;
using UnityEngine.SceneManagement;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading.LoadingSteps
{
    public class AdditiveSceneLoadingStep : ILoadingStep
    {
        private readonly Scenes.SceneEntry scene;

        public AdditiveSceneLoadingStep(Scenes.SceneEntry scene)
        {
            this.scene = scene;
        }

        public IEnumerator Execute()
        {
            var sceneLoadingOperation = SceneManager.LoadSceneAsync(this.scene.SceneName, LoadSceneMode.Additive);
            // Scene activation is allowed; with false, the operation would not finish and the
            // yield would not return.
            sceneLoadingOperation.allowSceneActivation = true;
            yield return sceneLoadingOperation;
        }
    }
}
