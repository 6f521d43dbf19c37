namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityUtilities.UI.impl;

    public class UnlockedCardRenderer : ARendererComponent<SpellDefinition>
    {
        #region Inspector Fields

        #pragma warning disable 0649
        [SerializeField]
        private Image cardIcon;
        #pragma warning restore 0649

        #endregion Inspector Fields

        #region ARendererComponent Overrides

        /// <summary>
        /// Shows only the card icon. The data and its Visuals must not be null, or this throws.
        /// </summary>
        public override void SetData(SpellDefinition data)
        {
            cardIcon.sprite = data.Visuals.Icon;
        }

        #endregion ARendererComponent Overrides
    }
}
