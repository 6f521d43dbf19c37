/*
 * Unity component whose three inspector-assigned cameras are wrapped in a MatchCameraModel and
 * bound as IMatchCameraModel.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using GameUtilities.Communication.Registries.api;
using UnityEngine;
using UnityUtilities.Communication;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Configs
{
    public class MatchCameraConfig : AConfigComponent
    {
        [SerializeField]
        private Camera orthographicCamera;
        [SerializeField]
        private Camera perspectiveCamera;
        [SerializeField]
        private Camera uiCamera;

        public override void Bind(IBinder binder)
        {
            // Arguments go in the order orthographic, perspective, UI, and take the serialized
            // fields as they are.
            binder.BindModel<IMatchCameraModel>(new MatchCameraModel(this.orthographicCamera, this.perspectiveCamera, this.uiCamera));
        }
    }
}
