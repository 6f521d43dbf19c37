/*
 * Serializable data for custom localization tags. A CustomTag stores a prefix and suffix together
 * with the replacement prefix and suffix that stand for them. CustomTagDefinition is an asset that
 * holds an identifier string and the list of tags. It exposes both read-only, and no replacement
 * logic lives here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions
{
    [Serializable]
    public class CustomTag
    {
        [SerializeField] private string prefix;
        [SerializeField] private string suffix;
        [SerializeField] private string replacementPrefix;
        [SerializeField] private string replacementSuffix;

        /// <summary>
        /// Lets code build tags even though the fields are private and have no setters. The object
        /// initializer can assign them because it runs inside the class.
        /// </summary>
        public static CustomTag Create(string prefix, string suffix, string replacementPrefix, string replacementSuffix)
        {
            return new CustomTag
            {
                prefix = prefix,
                suffix = suffix,
                replacementPrefix = replacementPrefix,
                replacementSuffix = replacementSuffix
            };
        }

        public string Prefix => prefix;
        public string Suffix => suffix;

        public string ReplacementPrefix => replacementPrefix;
        public string ReplacementSuffix => replacementSuffix;
    }


    [CreateAssetMenu(fileName = "CustomTagDefinition", menuName = "SuperSpellSaga/Loca/CustomTagDefinition")]
    public class CustomTagDefinition : ScriptableObject
    {
        [Tooltip("The identifier is used to fast check if a text contains custom tags.")]
        [SerializeField] private string customTagIdenfitier;
        /// <summary>
        /// The CustomTags property returns this list instance itself. Callers that change it change
        /// the asset's data.
        /// </summary>
        [SerializeField] private List<CustomTag> customTags;

        public string CustomTagIdenfitier
        {
            get { return customTagIdenfitier; }
        }

        public List<CustomTag> CustomTags
        {
            get { return customTags; }
        }
    }
}
