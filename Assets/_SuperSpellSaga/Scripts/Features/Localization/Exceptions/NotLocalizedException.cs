/*
 * Exception whose message names the loca key that had no text and the language code it was looked
 * up in.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Exceptions
{
    public class NotLocalizedException : Exception
    {
        public NotLocalizedException(string locaKey, string language) :
            base(string.Format("Loca key '{0}' of language {1} is not localized!", locaKey, language))
        {
        }
    }
}
