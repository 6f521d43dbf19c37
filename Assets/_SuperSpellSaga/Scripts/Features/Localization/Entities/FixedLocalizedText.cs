/*
 * Wraps a plain string as an ILocalizedText whose Localize returns it unchanged, with no lookup;
 * SetText replaces the value that later Localize calls return.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities {
    public class FixedLocalizedText : ILocalizedText
    {
        private string text;

        public FixedLocalizedText ( string text )
        {
            this.text = text;
        }

        public void SetText ( string text )
        {
            this.text = text;
        }

        public string Localize ()
        {
            return text;
        }

    }
}
