/*
 * Shows one primary spell detail row in a SpellDetailsEntryWidget, formatting its raw string value
 * by the category's value type. SetData stores the entry and renders it once. Update later
 * re-renders only LeveledPower rows for a new spell level or upgrade state, because the other
 * types don't depend on level. Values that should be integers but fail to parse are logged and
 * shown as the "NaN" text rather than throwing.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class PrimarySpellDetailHandler : SpellDetailHandler
    {
        SpellDetailsEntry entry = null;

        public PrimarySpellDetailHandler(SpellDetailsEntryWidget widget) : base(widget) { }

        /// <summary>
        /// Resets the icon, details and upgrade marker first, so a widget reused from an earlier
        /// row carries no stale state into this one.
        /// </summary>
        public void SetData(SpellDetailsEntry data, int spellLevel, bool upgradeAvailable)
        {
            entry = data;
            widget.SetIcon(data.Category.CategoryIcon);
            widget.SetDetails(null);
            widget.SetUpgradeable(false);
            // Rows of type CategoryOnly show only the category, with no value text.
            if (data.Category.ValueType == SpellDetailsCategoryDefinition.ECategoryValueTypes.CategoryOnly)
            {
                widget.Setup(data.Category);
                return;
            }

            ILocalizedText textValue;
            // Numeric values are shown as plain localized numbers, and LeveledPower values are
            // scaled by the spell level. Any other type passes the raw string to LocalizedText
            // unchanged.
            if (data.Category.ValueType == SpellDetailsCategoryDefinition.ECategoryValueTypes.Numeric)
            {
                textValue = CreateNumericValue(data.Value);
            }
            else if (data.Category.ValueType == SpellDetailsCategoryDefinition.ECategoryValueTypes.LeveledPower)
            {
                // Only LeveledPower rows can show the upgrade marker. SetData cleared it above for
                // every other type.
                widget.SetUpgradeable(upgradeAvailable);
                textValue = CreateLeveledValue(data.Value, spellLevel, upgradeAvailable);
            }
            else
            {
                textValue = new LocalizedText(data.Value);
            }

            widget.Setup(data.Category, textValue, false);
        }

        public override void Update(int spellLevel, bool upgradeAvailable)
        {
            // Does nothing before SetData has run (entry is null) or for non-leveled rows, whose
            // text never changes with level.
            if(entry != null && entry.Category.ValueType == SpellDetailsCategoryDefinition.ECategoryValueTypes.LeveledPower)
            {
                widget.SetUpgradeable(upgradeAvailable);
                widget.UpdateValueText(CreateLeveledValue(entry.Value, spellLevel, upgradeAvailable));
            }
        }

        /// <summary>
        /// Treats the parsed value as base power for GetCalculatedPower. For example, if the
        /// level-3 power is 120 and the level-4 power is 135, the text is "120", a tab, then
        /// label_valueUpgrade with 15.
        /// </summary>
        ILocalizedText CreateLeveledValue(string value, int spellLevel, bool upgradeAvailable)
        {
            if (int.TryParse(value, out int parsedValue))
            {
                int calculatedValue = (int)SpellDefinition.GetCalculatedPower(spellLevel, parsedValue);
                LocalizedNumber valueText = new(calculatedValue);
                if (upgradeAvailable)
                {
                    // The upgrade amount is the gain from the next level, not that level's total.
                    int upgradeValue = (int)SpellDefinition.GetCalculatedPower(spellLevel+1, parsedValue) - calculatedValue;
                    return new LocalizedTextChain("\t", valueText, new LocalizedText("label_valueUpgrade", upgradeValue));
                }
                else
                {
                    return valueText;
                }
            }

            // Logs instead of throwing, so one bad value leaves the rest of the panel intact.
            Debug.LogException(new ArgumentException($"Value '{value}' can not be parsed to an integer!"));
            return new LocalizedText("NaN");
        }

        ILocalizedText CreateNumericValue(string value)
        {
            if (int.TryParse(value, out int parsedValue))
            {
                return new LocalizedNumber(parsedValue);
            }

            Debug.LogException(new ArgumentException($"Value '{value}' can not be parsed to an integer!"));
            return new LocalizedText("NaN");
        }
    }
}
