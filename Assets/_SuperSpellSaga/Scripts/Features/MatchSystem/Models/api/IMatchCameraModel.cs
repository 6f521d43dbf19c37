/*
 * Read-only access to the match's three Unity cameras: the perspective, the orthographic and the
 * UI camera.
 */
using UnityEngine;
using GameUtilities.Communication.Models.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api
{
    public interface IMatchCameraModel : IModel
    {
        Camera PerspectiveCamera { get; }

        Camera OrthographicCamera { get; }

        Camera UICamera { get; }
    }
}
