/*
 * A debug collection renderer for token definitions. It spawns TokenSelectionEntry renderers from
 * a prefab and routes every entry's selection to one shared TokenSelectedSignal that listeners can
 * subscribe to.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using UnityEngine;
using UnityUtilities.Communication.Signals.impl;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match.SpellSpawner
{
    public class TokenSelectionPanel : ACollectionRendererComponent<TokenDefinition>
    {
        public readonly Signal<TokenDefinition> TokenSelectedSignal = new Signal<TokenDefinition>();

        [SerializeField]
        private TokenSelectionEntry entryPrefab;

        /// <summary>
        /// The shared signal is handed to each entry before its data is applied, so every entry
        /// dispatches through this panel's signal.
        /// </summary>
        protected override void OnBeforeApplyDataToRenderer(ARendererComponent<TokenDefinition> renderer)
        {
            base.OnBeforeApplyDataToRenderer(renderer);
            (renderer as TokenSelectionEntry).SelectionSignal = TokenSelectedSignal;
        }

        /// <summary>
        /// The signal is cleared before an entry goes back to the pool, so a pooled entry
        /// dispatches nothing until it is wired again.
        /// </summary>
        protected override void OnBeforePoolRenderer(ARendererComponent<TokenDefinition> renderer)
        {
            base.OnBeforePoolRenderer(renderer);
            (renderer as TokenSelectionEntry).SelectionSignal = null;
        }

        protected override ARendererComponent<TokenDefinition> GetRendererPrefab()
        {
            return entryPrefab;
        }
    }
}
