/*
 * Shows the currently selected spell with its name, mana-type icon and colour, plus select, info
 * and upgrade buttons. Button clicks are forwarded to an IEventDelegate that the owner sets, and
 * the info and upgrade buttons both lead to OnShowInfo. SetSpell must run before UpdateUI, because
 * UpdateUI reads Spell without a null check. UpdateUI can be called again to refresh button
 * visibility after the spell's state changes.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets.Source.Prefabed;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View
{
    [RequireComponent(typeof(RectTransform))]
    public class SelectedSpellWidget : AWidget
    {
        public interface IEventDelegate
        {
            void OnShowInfo();
            void OnSelect();
        }

        [SerializeField] [PrefabLink] private SpellWidget spellWidget;
        [SerializeField] private Image headerBackground;
        [SerializeField] private Image manaTypeIcon;
        [SerializeField] private TextMeshProUGUI spellNameTxt;

        [SerializeField] [PrefabLink] private LabelButton selectButton;
        [SerializeField] [PrefabLink] private LabelButton infoButton;
        [SerializeField] [PrefabLink] private LabelButton upgradeButton;

        public SpellVO Spell { get; private set; }

        private IEventDelegate eventDelegate;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            infoButton.SetLabel(new LocalizedText("button_info_spellTree"));
            selectButton.SetLabel(new LocalizedText("button_select_spellTree"));
            upgradeButton.SetLabel(new LocalizedText("button_upgrade_spellTree"));
            infoButton.AddListener(UserActionInfo);
            selectButton.AddListener(UserActionSelect);
            // Upgrade reuses the info handler, so both buttons end in the delegate's OnShowInfo.
            upgradeButton.AddListener(UserActionInfo);
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();

            // Clearing the delegate stops a late click from reaching an owner that is being torn
            // down.
            eventDelegate = null;
            infoButton.RemoveListener(UserActionInfo);
            selectButton.RemoveListener(UserActionSelect);
            upgradeButton.RemoveListener(UserActionInfo);
        }

        public void SetSpell(SpellVO spell)
        {
            Spell = spell;

            spellWidget.SetSpell(spell, false);

            var definition = spell.SpellDefinition;


            spellNameTxt.SetLocalizedText(new LocalizedText(definition.Description.Name));
            manaTypeIcon.sprite = definition.ManaType.ColoredIcon;
            headerBackground.color = definition.ManaType.ManaColor;

            UpdateUI();
        }

        public void UpdateUI()
        {
            spellWidget.UpdateUI(false);

            selectButton.gameObject.SetActive(Spell.IsActivateable);
            // Unreleased spells hide both buttons, and released ones show exactly one of them:
            // upgrade when upgradeable, info otherwise. For example, a released, upgradeable spell
            // shows upgrade and hides info.
            bool isSpellReleased = Spell.GetUnlockState() != ESpellUnlockStates.NotReleased;
            bool isUpgradeable = Spell.IsUpgradeable();
            upgradeButton.gameObject.SetActive(isUpgradeable && isSpellReleased);
            infoButton.gameObject.SetActive(!isUpgradeable && isSpellReleased);
        }

        public void SetEventDelegate(IEventDelegate eventDelegate)
        {
            this.eventDelegate = eventDelegate;
        }

        public void UserActionInfo()
        {
            // Clicks before SetSpell, or with no delegate set, are ignored.
            if (Spell != null && eventDelegate != null)
            {
                eventDelegate.OnShowInfo();
            }
        }

        public void UserActionSelect()
        {
            if (Spell != null && eventDelegate != null)
            {
                eventDelegate.OnSelect();
            }
        }

        public void SetOutsideClickCloseEnabled(bool isEnabled)
        {
            // The flag is inverted: enabling outside-click closing clears DisableListening. A
            // PopupWidgetVisualizer must be on the same GameObject.
            GetComponent<PopupWidgetVisualizer>().DisableListening = !isEnabled;
        }
    }
}
