/*
 * Splits a device language string into a lowercase language id and an optional lowercase region
 * id. Underscores are treated like hyphens.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions
{
    [System.Serializable]
    public class LanguageCode
    {
        public string LanguageId;
        public string RegionId;

        public static LanguageCode Convert(string languageCode)
        {
            var converted = new LanguageCode();
            
            //sanitize
            languageCode = languageCode.Replace('_', '-');
            // Example: "pt_BR" becomes "pt-BR", then ["pt","BR"], giving LanguageId "pt" and
            // RegionId "br". A null argument throws at the Replace call.
            var split = languageCode.Split('-');
            converted.LanguageId = split[0].ToLower();
            // With no separator, as in "de", RegionId stays null. Only the second part is kept as
            // the region, so "zh-Hant-TW" gives the region "hant".
            if (split.Length > 1)
            {
                converted.RegionId = split[1].ToLower();
            }
            
            return converted;
        }
    }
}
