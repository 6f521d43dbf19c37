/*
 * ScriptableObject naming a skin's creator and its creation category, both exposed as read-only
 * strings and referenced from SkinDefinition.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Models
{
    [CreateAssetMenu(menuName = "SuperSpellSaga/Characters/Skin Creator")]
    public class SkinCreatorDefinition : ScriptableObject
    {
        [SerializeField] private string creationCategory;
        [SerializeField] private string creatorName;

        public string CreationCategory => creationCategory;
        public string CreatorName => creatorName;
    }
}
