/*
 * Scene helper for inspecting FeatureService. While it exists, it logs every
 * FeatureStatusChangedSignal. Its editor-exposed methods query, override, clear an override on, or
 * re-evaluate the feature chosen in the inspector fields.
 */
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Signals;
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums
{
    public class FeatureServiceDebugger : MonoBehaviour
    {
        /// <summary>
        /// Inputs for the exposed methods, set in the inspector.
        /// </summary>
        public EFeatures Feature;
        public EFeatureStatus Status;

        private void Awake()
        {
            GlobalContext.GetSignal<FeatureStatusChangedSignal>().AddListener(OnFeatureStatusChanged);
        }

        /// <summary>
        /// Removes the listener so the signal stops calling a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            GlobalContext.GetSignal<FeatureStatusChangedSignal>()
                .RemoveListener(OnFeatureStatusChanged);
        }

        private void OnFeatureStatusChanged(EFeatures feature, EFeatureStatus status)
        {
            Debug.LogFormat("Feature status changed: {0} - {1}", feature, status);
        }

        [ExposeToEditor]
        private void GetStatus()
        {
            Debug.LogFormat("Status of '{0}' is {1}", Feature,
                GlobalContext.GetService<FeatureService>().GetFeatureStatus(Feature));
        }

        [ExposeToEditor]
        private void OverrideStatus()
        {
            // For an unregistered feature, this creates an always-unlocked state that holds the
            // override.
            GlobalContext.GetService<FeatureService>().OverrideStatus(Feature, Status);
        }

        [ExposeToEditor]
        private void ClearOverride()
        {
            GlobalContext.GetService<FeatureService>().ClearStatusOverride(Feature);
        }

        [ExposeToEditor]
        private void UpdateStates()
        {
            // Does nothing until the user has loaded.
            GlobalContext.GetService<FeatureService>().UpdateStates();
        }
    }
}
