/*
 * Displays a grid entry's combined spell-power multiplier. When its modifier map holds
 * SpellPowerModifierGridEntryModifier instances, their multipliers are multiplied together and
 * shown as localized fixed text; otherwise the badge is hidden.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Modifiers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollModifierVisualizers
{
    public class PowerBonusModVisualizer : AEntryModifierVisualizer
    {
        #region Inspector Variables

        [SerializeField]
        private GameObject visuals;
        [SerializeField]
        private TextMeshProUGUI buffTxt;

        #endregion

        #region BuildIn Methods

        protected override void Awake()
        {
            base.Awake();

            // Starts hidden until an UpdatedState call finds a power modifier.
            visuals.SetActive(false);
        }

        #endregion

        #region On Set

        protected override void UpdatedState(EntryModifierMap modifierMap)
        {
            if (modifierMap.HasModifier<SpellPowerModifierGridEntryModifier>())
            {
                var mods = new List<SpellPowerModifierGridEntryModifier>();
                modifierMap.GetModifiers(mods);

                visuals.SetActive(true);

                // The product starts at 1 so that it is neutral; two modifiers of 1.5 and 2 give
                // 3, which is shown as "x3".
                var multi = 1f;
                foreach (var mod in mods)
                {
                    multi *= mod.Multiplier;
                }

                buffTxt.SetLocalizedText(new FixedLocalizedText("x" + multi));
            }
            else
            {
                visuals.SetActive(false);
            }
        }

        #endregion
    }
}
