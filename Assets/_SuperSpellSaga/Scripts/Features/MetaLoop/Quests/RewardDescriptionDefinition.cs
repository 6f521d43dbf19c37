/*
 * Asset type created from the Unity asset menu that holds a reward's title and map description as
 * serialized strings, exposed read-only.
 */
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Quests
{
    [CreateAssetMenu(fileName = "RewardDescriptionDefinition", menuName = "SuperSpellSaga/Meta/Reward - Description")]
    public class RewardDescriptionDefinition : ScriptableObject
    {
        [SerializeField]
        private string title;
        [SerializeField]
        private string mapDescription;

        public string Title => title;
        public string MapDescription => mapDescription;
    }
}
