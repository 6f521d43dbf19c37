/*
 * Exception whose message reports the given text and the number of arguments supplied; the
 * localization service passes the loca key as that text.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Exceptions
{
    public class TextFormattingFailedException : Exception
    {
        public TextFormattingFailedException(string localizedText, int argumentCount) :
            base(string.Format("Failed to format: {0} with {1} arguments", localizedText, argumentCount))
        {
        }
    }
}
