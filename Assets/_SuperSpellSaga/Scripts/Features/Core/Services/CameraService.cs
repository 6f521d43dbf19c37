/*
 * Tracks a single main camera. Each SetMainCamera call replaces the current camera and issues a
 * fresh, increasing handle; UnregisterCamera clears the camera only when given the active handle.
 */
using System;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Services {
	public struct CameraHandle
	{
		public readonly int Handle;
	
		public CameraHandle(int handle)
		{
			this.Handle = handle;
		}
	}
	public class CameraService : IService {
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(CameraService));
		
		private int nextHandleId = 0;
		private Camera mainCamera;
		private CameraHandle? activeHandle;

		public CameraHandle SetMainCamera(Camera camera) {

			if (camera == null) {
				// Null is rejected before any state changes, so the previous camera stays
				// registered.
				throw new ArgumentNullException("Camera");
			}

			mainCamera = camera;
			var handle = new CameraHandle(nextHandleId++);
			activeHandle = handle;

			LOGGER.LogInfo("Set main camera to {0} with handle {1}", camera.name, handle.Handle);
			return handle;
		}

		public void UnregisterCamera(CameraHandle handle) {
			// Stale handles are ignored: if camera A got handle 0 and B then got 1, unregistering
			// 0 leaves B in place.
			if (handle.Handle == activeHandle?.Handle) {
				LOGGER.LogInfo("Unregistered camera with handle {0}", handle.Handle);
				activeHandle = null;
				mainCamera = null;
			}
		}

		public Camera GetMainCamera() {
			return mainCamera;
		}
	}
}
