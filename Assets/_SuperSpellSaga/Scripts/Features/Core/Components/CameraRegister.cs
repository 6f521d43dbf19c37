/*
 * Registers the attached Camera as the main camera in Start and releases it by its handle in
 * OnDestroy, so a newer registration is not cleared.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Components {
	[RequireComponent(typeof(Camera))]
	public class CameraRegister : MonoBehaviour {
		private CameraHandle handle;

		private void Start() {
			this.handle = GlobalContext.GetService<CameraService>().SetMainCamera(GetComponent<Camera>());
		}

		private void OnDestroy() {
			GlobalContext.GetService<CameraService>().UnregisterCamera(this.handle);
		}
	}
}
