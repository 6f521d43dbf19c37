/*
 * Debug hooks exposed to the editor: one copies the inspector value EditorUpdateCount into
 * EditorRequestUpdateProvider.UpdateCount, one forces a refreshing update through SupportService,
 * and one logs the current count.
 */
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Support.Helpers
{

    public class SupportDebugger : MonoBehaviour
    {

        public int EditorUpdateCount;

        [ExposeToEditor]
        private void SetUpdateCount()
        {
            EditorRequestUpdateProvider.UpdateCount = EditorUpdateCount;
        }

        [ExposeToEditor]
        private void ForceUpdate()
        {
            // Does nothing until SupportService has initialized, and LogUpdateCount then shows 0.
            GlobalContext.GetService<SupportService>().UpdateRequestUpdates();
        }

        [ExposeToEditor]
        private void LogUpdateCount()
        {
            Debug.Log("Updates: " + GlobalContext.GetService<SupportService>().GetUpdateCount());
        }

    }

}
