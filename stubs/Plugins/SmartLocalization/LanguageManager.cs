// Stand-in for Smart Localization: loads a language's key/value table from the engine's Resources
// ("SmartLocalizationLanguage/Language.<code>", a .resx text asset) and answers text lookups.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private const string LanguageFilePrefix = "SmartLocalizationLanguage/Language.";

        private static LanguageManager instance;
        private static bool dontDestroyOnLoad;

        private Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                }
                return instance;
            }
        }

        /// <summary>Keeps the manager alive across scene loads; the stand-in's manager is no scene object, so it always is.</summary>
        public static void SetDontDestroyOnLoad()
        {
            dontDestroyOnLoad = true;
        }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        /// <summary>A culture is supported when its language file is among the resources.</summary>
        public bool IsCultureSupported(string languageCode)
        {
            return LoadLanguageFile(languageCode) != null;
        }

        /// <summary>Loads the culture's table; a culture without a language file is loaded with no texts.</summary>
        public void ChangeLanguage(string languageCode)
        {
            TextAsset file = LoadLanguageFile(languageCode);
            texts = file == null ? new Dictionary<string, string>() : ParseResx(file.text);
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode, languageCode, languageCode, false);
        }

        public bool HasKey(string key)
        {
            return key != null && texts.ContainsKey(key);
        }

        /// <summary>The text for the key in the loaded language, or null.</summary>
        public string GetTextValue(string key)
        {
            string value;
            return key != null && texts.TryGetValue(key, out value) ? value : null;
        }

        private static TextAsset LoadLanguageFile(string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode))
            {
                return null;
            }
            return Resources.Load<TextAsset>(LanguageFilePrefix + languageCode);
        }

        /// <summary>Reads the data entries (name attribute, value element) of a .resx document.</summary>
        private static Dictionary<string, string> ParseResx(string resx)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(resx))
            {
                return result;
            }

            XDocument document = XDocument.Parse(resx);
            foreach (XElement data in document.Descendants("data"))
            {
                XAttribute name = data.Attribute("name");
                XElement value = data.Element("value");
                if (name != null)
                {
                    result[name.Value] = value == null ? string.Empty : value.Value;
                }
            }
            return result;
        }
    }
}
