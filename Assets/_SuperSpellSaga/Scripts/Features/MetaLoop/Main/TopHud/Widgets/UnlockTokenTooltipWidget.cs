/*
 * Keeps the unlock token tooltip's description in step with the unlock token feature status. The
 * text is built when the widget initializes. It is rebuilt only when a FeatureStatusChangedSignal
 * for that feature disagrees with the text currently shown, and the listener is removed when the
 * widget is destroyed. While the feature is not unlocked, a feature-unlock label follows the base
 * description after a blank line.
 */
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.RequirementSystem;
using Assets._SuperSpellSaga.Scripts.Features.RequirementSystem.Context;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Runtime;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets
{
    /// <summary>
    /// Tooltip when hovering the token bar in the TopHud.
    /// </summary>
    public class UnlockTokenTooltipWidget : AWidget
    {
        [SerializeField]
        private LocalizedTextComponent descriptionTxt;

        /// <summary>
        /// True while the shown text includes the feature-unlock label. It lets status changes skip
        /// rebuilding text that already matches.
        /// </summary>
        private bool textContainsUnlock;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            UpdateText();

            GlobalContext.GetSignal<FeatureStatusChangedSignal>()
                .AddListener(OnFeatureStatusChanged);
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();

            GlobalContext.GetSignal<FeatureStatusChangedSignal>()
                .RemoveListener(OnFeatureStatusChanged);
        }

        private void OnFeatureStatusChanged(
            EFeatures feature,
            EFeatureStatus status)
        {
            if (feature == EFeatures.UNLOCK_TOKENS)
            {
                // == and != share precedence and run left to right, so this is (status == LOCKED)
                // != textContainsUnlock. For example, status UNLOCKED with the label shown gives
                // false != true, so the text is rebuilt without the label.
                if (status == EFeatureStatus.LOCKED != textContainsUnlock)
                {
                    UpdateText();
                }
            }
        }

        private void UpdateText()
        {
            // Reads the status from FeatureService instead of the signal argument, so the text
            // matches the service's current state; any status other than UNLOCKED adds the label.
            bool isEnabled = GlobalContext.GetService<FeatureService>()
                .HasStatus(
                    EFeatures.UNLOCK_TOKENS,
                    EFeatureStatus.UNLOCKED);
            LocalizedText descriptionText = new LocalizedText(
                "label_unlockTokenTooltip_description_2");
            if (isEnabled)
            {
                textContainsUnlock = false;
                descriptionTxt.SetText(descriptionText);
            }
            else
            {
                textContainsUnlock = true;
                // Joins the base description and the feature-unlock label with a blank line
                // between them.
                descriptionTxt.SetText(new LocalizedTextChain(
                    "\n\n",
                    descriptionText,
                    new LocalizedText("label_unlockTokenTooltip_featureUnlock")));
            }
        }
    }
}
