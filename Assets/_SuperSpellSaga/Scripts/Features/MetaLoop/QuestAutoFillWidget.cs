/*
 * Exposes an auto-fill button that forwards each click to the AutoFillCallback set by the owner,
 * and an Animator bool that shows whether support is enabled.
 */
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class QuestAutoFillWidget : AWidget
    {
        public Action AutoFillCallback { get; set; }

        [SerializeField]
        private Animator animator;
        
        [SerializeField]
        private Button autoFillButton;
        
        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            
            autoFillButton.onClick.AddListener(OnAutoFillClicked);
        }

        public void SetSupportEnabled(bool isEnabled)
        {
            // Only sets the Animator's IsEnabled parameter; the button's interactability isn't
            // changed here.
            animator.SetBool("IsEnabled", isEnabled);
        }
        
        private void OnAutoFillClicked()
        {
            AutoFillCallback.TryInvoke();
        }
    }
}
