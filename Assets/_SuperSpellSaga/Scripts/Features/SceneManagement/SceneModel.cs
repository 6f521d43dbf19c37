/*
 * Holds the scene-loading state: a loading flag, the current AsyncOperation, and its progress,
 * which reads 0 while no operation is set.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SceneManagement {

    public class SceneModel : ISceneModel {
        public ObscuredBool IsLoadingScene { get; set; }
        public AsyncOperation LoadingOperation;
        public ObscuredFloat LoadingProgess => this.LoadingOperation != null ? (ObscuredFloat)LoadingOperation.progress : (ObscuredFloat)0.0f;
    }

}
