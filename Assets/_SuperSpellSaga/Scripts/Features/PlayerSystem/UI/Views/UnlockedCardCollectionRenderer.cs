namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
    using UnityEngine;
    using UnityUtilities.UI.impl;

    /// <summary>
    /// Renders a collection of unlocked spell definitions, making one UnlockedCardRenderer per item
    /// from the prefab set in the inspector.
    /// </summary>
    public class UnlockedCardCollectionRenderer : ACollectionRendererComponent<SpellDefinition>
    {
        #region Inspector Fields

        #pragma warning disable 0649
        [SerializeField]
        private UnlockedCardRenderer rendererPrefab;
        #pragma warning restore 0649

        #endregion Inspector Fields

        #region Methods

        protected override ARendererComponent<SpellDefinition> GetRendererPrefab()
        {
            return rendererPrefab;
        }

        #endregion Methods
    }
}
