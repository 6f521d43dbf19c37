/*
 * Asset holding an icon and a color, white by default, for one kind of spell chain value.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [CreateAssetMenu(fileName = "SpellChainValue_", menuName = "SuperSpellSaga/Spells/SpellChain Value")]
    public class SpellChainValueDefinition : ScriptableObject
    {
        #region Editor

        [SerializeField] private Sprite icon;
        [SerializeField] private Color color = Color.white;

        public Sprite Icon => icon;

        public Color Color => color;

        #endregion
    }
}
