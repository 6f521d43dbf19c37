/*
 * Shows one secondary effect row in a SpellDetailsEntryWidget. It also attaches the entry's
 * detailed information. The value text comes from the effect itself through CreateText, which is
 * given the spell level and upgrade state. The upgrade marker is tied to whether any of the
 * effect's parameters scales with level.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class SecondarySpellDetailHandler : SpellDetailHandler
    {
        SpellSecondaryEffectDetailsEntry entry = null;

        public SecondarySpellDetailHandler(SpellDetailsEntryWidget widget) : base(widget) { }


        /// <summary>
        /// Returns true at the first LevelScaledNumber parameter, and false when the parameter list
        /// is empty.
        /// </summary>
        bool HasUpgradeableValue(SpellSecondaryEffectDetailsEntry data)
        {
            foreach(var param in data.Value.Parameters)
            {
                if(param.ParameterType == SpellTextParameter.ETypes.LevelScaledNumber)
                {
                    return true;
                }
            }

            return false;
        }

        public void SetData(SpellSecondaryEffectDetailsEntry data, int spellLevel, bool upgradeAvailable)
        {
            entry = data;
            widget.SetIcon(data.Category.CategoryIcon);
            widget.SetUpgradeable(upgradeAvailable && HasUpgradeableValue(data));
            widget.SetDetails(data.DetailedInformation);
            if (data.Category.ValueType == SpellDetailsCategoryDefinition.ECategoryValueTypes.CategoryOnly)
            {
                widget.Setup(data.Category);
                return;
            }

            // For rows with a value, the marker set above is cleared again here, and only Update
            // sets it from the level-scaled check.
            widget.SetUpgradeable(false);
            ILocalizedText textValue = data.Value.CreateText(spellLevel, upgradeAvailable);
            widget.Setup(data.Category, textValue, true);
        }

        public override void Update(int spellLevel, bool upgradeAvailable)
        {
            // Every row except CategoryOnly is rebuilt, because the text can contain level-scaled
            // parameters.
            if (entry != null && entry.Category.ValueType != SpellDetailsCategoryDefinition.ECategoryValueTypes.CategoryOnly)
            {
                // Returns early before SetData (entry is null) and for CategoryOnly rows, which
                // have no value text.
                widget.SetUpgradeable(upgradeAvailable && HasUpgradeableValue(entry));
                widget.UpdateValueText(entry.Value.CreateText(spellLevel, upgradeAvailable));
            }
        }
    }
}
