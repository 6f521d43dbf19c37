/*
 * Describes one scene-load request. The constructor sets the defaults: single mode, no curtain,
 * AsyncLoading off and immediate activation. Callers override any of these by setting the public
 * fields after construction.
 */
using static Assets._SuperSpellSaga.Scripts.Constants.Scenes;
using UnityEngine.SceneManagement;

namespace Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs {

    public class LoadSceneVO {
        public SceneEntry Scene;
        public LoadSceneMode Mode;
        public bool ShowCurtain;
        public bool AsyncLoading;
        public bool ActivateImmediately;

        public LoadSceneVO( SceneEntry scene ) {
            Scene = scene;
            Mode = LoadSceneMode.Single;
            ShowCurtain = false;
            AsyncLoading = false;
            ActivateImmediately = true;
        }

    }

}
