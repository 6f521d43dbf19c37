/*
 * Error value object. The number is kept unchanged, and the header and description keys become
 * localized texts. Code is fixed text built from "#" and the number, so 258 gives "#258".
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;

namespace Assets._SuperSpellSaga.Scripts.Constants
{
    public class GameErrorCode
    {
        public readonly int NumericValue;

        public readonly ILocalizedText Code;
        public readonly ILocalizedText Header;
        public readonly ILocalizedText Description;

        public GameErrorCode(int numericValue, string header, string description)
        {
            this.NumericValue = numericValue;

            this.Header = new LocalizedText(header);
            this.Description = new LocalizedText(description);
            this.Code = new FixedLocalizedText("#"+NumericValue);
        }
    }
}
