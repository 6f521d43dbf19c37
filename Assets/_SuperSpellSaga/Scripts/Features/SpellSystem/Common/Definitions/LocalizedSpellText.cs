/*
 * Builds localized spell texts whose parameters depend on spell level. LocalizedSpellText wraps a
 * text value and an array of SpellTextParameter entries. CreateText turns each parameter into a
 * string for the given level and hands the results to a LocalizedText. Each parameter either
 * returns its raw value or parses it as an integer and scales it by level. It can then append an
 * upgrade label showing how much the next level adds.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [Serializable]
    public class LocalizedSpellText
    {
        #region Editor

        [SerializeField] private string textValue;
        [SerializeField] private SpellTextParameter[] parameters;

        public string TextValue
        {
            get => textValue;
            set => textValue = value;
        }

        public SpellTextParameter[] Parameters
        {
            get => parameters;
            set => parameters = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null or empty parameter array sets the parameters to null, not to an empty array.
        /// </summary>
        public ILocalizedText CreateText(int spellLevel, bool upgradeAvailable)
        {
            LocalizedText localizedText = new LocalizedText(textValue);

            if (parameters != null && parameters.Length > 0)
            {
                localizedText.SetParameters(GetParameters(spellLevel, upgradeAvailable));
            }
            else
            {
                localizedText.SetParameters(null);
            }

            return localizedText;
        }

        /// <summary>
        /// The results keep the same order as the parameters array.
        /// </summary>
        private object[] GetParameters(int spellLevel, bool upgradeAvailable)
        {
            var localizedParameters = new object[parameters.Length];

            for (var i = 0; i < parameters.Length; i++)
            {
                localizedParameters[i] = parameters[i].Localize(spellLevel, upgradeAvailable);
            }

            return localizedParameters;
        }

        #endregion
    }

    [Serializable]
    public class SpellTextParameter
    {
        #region Nested

        public enum ETypes
        {
            Text,
            LevelScaledNumber,
            LeveledNumber,
            LeveledMultipliedNumber
        }

        #endregion

        #region Editor

        [SerializeField] private ETypes parameterType;
        [SerializeField] private string value;
        /// <summary>
        /// Defaults to 1 and is read only for LeveledMultipliedNumber.
        /// </summary>
        [SerializeField] private int multiplier = 1;

        public ETypes ParameterType => parameterType;

        public string Value => value;

        #endregion

        #region Methods

        /// <summary>
        /// Text, and any value not listed, returns the raw string unchanged. LevelScaledNumber is
        /// LeveledMultipliedNumber with the multiplier fixed at 1.
        /// </summary>
        public string Localize(int spellLevel, bool upgradeAvailable)
        {
            switch (parameterType)
            {
                case ETypes.LevelScaledNumber:
                    return LocalizeLevelScaledNumber(spellLevel, 1, upgradeAvailable);
                case ETypes.LeveledNumber:
                    return LocalizeLeveledNumber(spellLevel, upgradeAvailable);
                case ETypes.LeveledMultipliedNumber:
                    return LocalizeLevelScaledNumber(spellLevel, multiplier, upgradeAvailable);
                default:
                    return value;
            }
        }

        private string LocalizeLeveledNumber(int spellLevel, bool upgradeAvailable)
        {
            // Levels below 1 count as level 1, so a value of "10" gives 10 at level 0 or 1, and 12
            // at level 3.
            spellLevel = Mathf.Max(spellLevel, 1);

            if (int.TryParse(value, out var parsedValue))
            {
                ILocalizedText localizedNumber = new LocalizedNumber(parsedValue + spellLevel - 1);

                // The linear formula grows by exactly 1 per level, so the upgrade label is always
                // given 1.
                if (upgradeAvailable)
                {
                    localizedNumber = new LocalizedTextChain(
                        " ",
                        localizedNumber,
                        new LocalizedText("label_spellUpgradeValue", 1));
                }

                return localizedNumber.Localize();
            }

            // A value that cannot be parsed logs an exception and returns "NaN" rather than
            // throwing.
            Debug.LogException(new ArgumentException(
                $"Value '{value}' can not be parsed to an integer!"));

            return "NaN";
        }

        private string LocalizeLevelScaledNumber(int spellLevel, int numberMultiplier, bool upgradeAvailable)
        {
            if (int.TryParse(value, out var parsedValue))
            {
                // The int cast applies to the calculated power before the multiplication. If the
                // power came back as 10.7 with a multiplier of 2, the result would be 20, not 21.
                int localizedValue = (int) SpellDefinition.GetCalculatedPower(spellLevel, parsedValue) *
                                     numberMultiplier;
                ILocalizedText localizedNumber = new LocalizedNumber(localizedValue);

                if (upgradeAvailable)
                {
                    // The preview is the next level's value minus the current one, computed the
                    // same way. For example, 20 now and 24 at the next level shows 4.
                    int upgradeValue = ((int) SpellDefinition.GetCalculatedPower(spellLevel + 1, parsedValue)
                                       * numberMultiplier) - localizedValue;

                    localizedNumber = new LocalizedTextChain(
                        " ",
                        localizedNumber,
                        new LocalizedText("label_spellUpgradeValue", upgradeValue));
                }

                return localizedNumber.Localize();
            }

            Debug.LogException(new ArgumentException(
                $"Value '{value}' can not be parsed to an integer!"));

            return "NaN";
        }

        #endregion
    }
}
