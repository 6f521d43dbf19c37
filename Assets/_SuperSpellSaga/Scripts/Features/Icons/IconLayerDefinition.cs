/*
 * Definition asset that stores its prefab as a string path, not as a direct reference. The
 * AssetPath attribute ties the path to IconLayer assets.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Icons
{
    [CreateAssetMenu(menuName = "SuperSpellSaga/UI/Icon Layer")]
    public class IconLayerDefinition : ADefinition
    {
        [SerializeField, AssetPath(typeof(IconLayer), false)] private string prefab;
        public string Prefab { get { return prefab; } }


    }
}
