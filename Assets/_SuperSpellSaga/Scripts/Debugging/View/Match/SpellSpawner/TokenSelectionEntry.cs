/*
 * A debug list entry that shows a token's icon. When Select is called, it dispatches its token on
 * the signal that the owning panel assigned. Select expects SetData and a SelectionSignal to have
 * been set first. Button calls GetComponent on every access.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Communication.Signals.impl;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match.SpellSpawner
{
    [RequireComponent(typeof(Button))]
    public class TokenSelectionEntry : ARendererComponent<TokenDefinition>
    {
        [SerializeField]
        private Image icon;
        public Signal<TokenDefinition> SelectionSignal { get; set; }

        public Button Button
        {
            get { return GetComponent<Button>(); }
        }

        private TokenDefinition tokenDefinition;

        public void Select()
        {
            SelectionSignal.Dispatch(tokenDefinition);
        }

        public override void SetData(TokenDefinition data)
        {
            this.tokenDefinition = data;
            icon.sprite = data.Icon;
        }
    }
}
