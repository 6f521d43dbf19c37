// Stand-in for Smart Localization: a language the localization tables can be loaded for.
namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;
        public string nativeName;
        public bool isRightToLeft;

        public SmartCultureInfo(string languageCode, string englishName, string nativeName, bool isRightToLeft)
        {
            this.languageCode = languageCode;
            this.englishName = englishName;
            this.nativeName = nativeName;
            this.isRightToLeft = isRightToLeft;
        }
    }
}
