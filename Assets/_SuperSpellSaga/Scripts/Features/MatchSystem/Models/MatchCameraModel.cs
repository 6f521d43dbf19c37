/*
 * Holds the match's three cameras, set once by the constructor and read-only afterwards. The
 * constructor takes the orthographic camera first, then the perspective camera, then the UI
 * camera.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models
{
    public class MatchCameraModel : IMatchCameraModel
    {
        public Camera PerspectiveCamera { get; private set; }

        public Camera OrthographicCamera { get; private set; }

        public Camera UICamera { get; private set; }

        public MatchCameraModel(Camera orthographicCamera, Camera perspectiveCamera, Camera uiCamera)
        {
            OrthographicCamera = orthographicCamera;
            PerspectiveCamera = perspectiveCamera;
            UICamera = uiCamera;
        }
    }
}
