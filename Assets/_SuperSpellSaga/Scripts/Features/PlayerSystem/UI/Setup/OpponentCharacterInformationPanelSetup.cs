/*
 * When the base prefab-instance setup creates its CharacterInformationPanel, this hook hands that
 * panel the inspector-assigned animator controller through OverrideAnimator.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Setup
{
    using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.PrefabLinkSetups;
    using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views;
    using UnityEngine;

    public class OpponentCharacterInformationPanelSetup : APrefabInstanceSetup<CharacterInformationPanel>
    {
        /// <summary>
        /// Set in the inspector and passed unchanged to each instantiated panel.
        /// </summary>
        [SerializeField]
        private RuntimeAnimatorController overrideController;

        protected override void OnPrefabInstantiated(CharacterInformationPanel component)
        {
            component.OverrideAnimator(overrideController);
        }
    }
}
