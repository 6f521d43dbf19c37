/*
 * A ScriptableObject asset that maps dialog type names to asset paths. GetDialog compares the
 * type's short Name with each entry's Identifier and loads the first match through the global
 * AssetLoadingService, returning null when nothing matches. HasDialog goes through the same load
 * path and only checks the result for null.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Definitions
{
    [CreateAssetMenu(fileName = "Dialog Provider", menuName = "SuperSpellSaga/UI/Dialog Provider")]
    [Serializable]
    public class DialogProviderDefinition : ScriptableObject
    {
        [SerializeField]
        private List<Entry> entries;

        public bool HasDialog(Type dialogType)
        {
            return this.GetDialog(dialogType) != null;
        }

        public ADialog GetDialog (Type dialogType)
        {
            // Only the short type name is compared, so two dialog types with the same name in
            // different namespaces resolve to the same entry.
            var dialogName = dialogType.Name;
            foreach (var entry in this.entries)
            {
                if (entry.Identifier == dialogName)
                {
                    return GlobalContext.GetService<AssetLoadingService>().LoadAsset<ADialog>(entry.Path);
                }
            }

            return null;
        }

        [Serializable]
        public class Entry
        {
            /// <summary>
            /// Must equal the dialog class's short type name for GetDialog to find this entry.
            /// </summary>
            public string Identifier;
            [AssetPath(typeof(ADialog))]
            public string Path;
        }
    }
}
