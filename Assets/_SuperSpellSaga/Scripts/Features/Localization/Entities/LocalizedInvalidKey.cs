/*
 * An ILocalizedText whose Localize returns the stored key wrapped in pipe characters, so "title"
 * becomes "|title|". SetKey replaces the key and wraps it the same way.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class LocalizedInvalidKey : ILocalizedText
    {
        private string key;

        public LocalizedInvalidKey(string key)
        {
            SetKey(key);
        }

        public void SetKey(string key)
        {
            this.key = FormatKey(key);
        }

        public string Localize()
        {
            return key;
        }

        private string FormatKey(string key)
        {
            return $"|{key}|";
        }
    }
}
