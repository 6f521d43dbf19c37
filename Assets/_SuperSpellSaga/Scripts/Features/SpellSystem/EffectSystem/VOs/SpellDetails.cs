/*
 * Serializable data containers for spell text and UI. DetailsDefinition holds a plain name, a
 * description and an icon. SpellDescriptionDefinition holds a name marked with LocaKey, plus three
 * lists of detail entries for the main effect, the secondary effect and upgrades. Both expose
 * their fields read-only through getters. The list properties return the serialized lists
 * themselves, so a caller that modifies one changes the stored data. A list may be empty if
 * nothing was assigned in the asset.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    [Serializable]
    public class DetailsDefinition
    {
        /// <summary>
        /// Carries no LocaKey attribute, unlike the name field in SpellDescriptionDefinition below.
        /// </summary>
        [SerializeField] private string name;
        [SerializeField] private string description;
        [SerializeField] private Sprite icon;

        public string Name => name;

        public string Description => description;

        public Sprite Icon => icon;
    }

    [Serializable]
    public class SpellDescriptionDefinition
    {
        /// <summary>
        /// The LocaKey attribute is on this field only; ToString in SpellDefinition prints this raw
        /// value.
        /// </summary>
        [SerializeField, LocaKey] private string name;
        [SerializeField] private List<SpellDetailsEntry> detailEntries;
        [SerializeField] private List<SpellSecondaryEffectDetailsEntry> secondaryEffectDetailEntries;
        [SerializeField] private List<SpellUpgradeDetailEntry> upgradeDetails;

        public string Name => name;

        /// <summary>
        /// The main information about this spells effect.
        /// </summary>
        public List<SpellDetailsEntry> DetailEntries => detailEntries;

        /// <summary>
        /// Information and Details regarding the secondary effect (SpellMetaInfo)
        /// </summary>
        public List<SpellSecondaryEffectDetailsEntry> SecondaryEffectDetailEntries => secondaryEffectDetailEntries;

        /// <summary>
        /// Informations regarding upgrade and levelups of this spell.
        /// </summary>
        public List<SpellUpgradeDetailEntry> UpgradeDetails => upgradeDetails;
    }
}
