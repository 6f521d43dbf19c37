/*
 * Bundles a scene to load with an optional show delay and completion callback; the constructor
 * sets only the scene, leaving ShowDelay at 0 and Callback null.
 */
using static Assets._SuperSpellSaga.Scripts.Constants.Scenes;
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SceneLoading
{
    public class CurtainSceneLoadConfig
    {
        public SceneEntry Scene;
        public float ShowDelay;
        public Action Callback;

        public CurtainSceneLoadConfig(SceneEntry scene)
        {
            Scene = scene;
        }
    }
}
