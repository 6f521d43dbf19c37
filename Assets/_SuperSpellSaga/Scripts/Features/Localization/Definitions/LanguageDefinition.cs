/*
 * An asset describing one language. It holds a display name, an id, the device language codes that
 * should select it, default and supported flags, and separate codes for backend, SmartLoca, KTPlay
 * and Zendesk use. It contains only serialized fields and read-only properties.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions
{
    [CreateAssetMenu(fileName = "Language_", menuName = "SuperSpellSaga/Loca/Language")]
    public class LanguageDefinition : ScriptableObject
    {
        [SerializeField] private string languageName;
        [SerializeField] private string languageId;
        [SerializeField] private List<string> languageCodes; //To many issues where we get a "wrong" language string form the device. Therefore we have a lot of possibÃ­bilities
        [SerializeField] private bool isDefaultLanguage;
        [SerializeField] private bool isSupported;
        /// <summary>
        /// FormerlySerializedAs makes Unity load data saved under the name flareCode into this
        /// field. Renaming or dropping the attribute would lose those stored values.
        /// </summary>
        [FormerlySerializedAs("flareCode")] [SerializeField] private string backendCode;
        [SerializeField] private string smartLocaCode;
        [SerializeField] private string ktPlayLocaCode;
        [SerializeField] private string zendeskLocaCode;


        public string LanguageName
        {
            get { return languageName; }
        }

        public string LanguageId
        {
            get { return languageId; }
        }

        public List<string> LanguageCodes
        {
            // Returns the serialized list itself rather than a copy. Changes made by callers
            // affect the asset.
            get { return languageCodes; }
        }

        public string BackendCode
        {
            get { return backendCode; }
        }

        public string SmartLocaCode
        {
            get { return smartLocaCode; }
        }

        public bool IsDefaultLanguage
        {
            get { return isDefaultLanguage; }
        }

        public string KtPlayLocaCode
        {
            get { return ktPlayLocaCode; }
        }

        public string ZendeskLocaCode
        {
            get { return zendeskLocaCode; }
        }

        public bool IsSupported
        {
            get { return isSupported; }
        }
    }
}
