/*
 * Model exposing whether a scene is loading and its loading progress, both as obscured values.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SceneManagement
{
    public interface ISceneModel : IModel
    {
        ObscuredBool IsLoadingScene { get; }

        ObscuredFloat LoadingProgess { get; }
    }
}
