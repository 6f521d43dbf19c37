/*
 * Asset describing one rarity tier: display name, colour, font material and an integer weight,
 * exposed read-only. FormerlySerializedAs keeps names saved under the earlier field name when
 * assets load.
 */
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Models
{
    [CreateAssetMenu(fileName = "Rarity_RarityName", menuName = "SuperSpellSaga/Common/Rarity - Definition")]
    public class RarityDefinition : ADefinition
    {
        [FormerlySerializedAs("name")]
        [SerializeField] private string rarityName;
        [SerializeField] private Color color;
        [SerializeField] private Material fontMaterial;

        [SerializeField] private int weight;

        public string Name => rarityName;
        public Color Color => color;
        public Material FontMaterial => fontMaterial;
        public int Weight => weight;
    }
}
