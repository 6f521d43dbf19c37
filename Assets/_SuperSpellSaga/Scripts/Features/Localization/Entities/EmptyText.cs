/*
 * Holds one shared instance that returns an empty string on every Localize call. The private
 * constructor makes Instance the only way to obtain it.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class EmptyText : ILocalizedText
    {
        private static readonly EmptyText instance;
        public static EmptyText Instance => instance;

        static EmptyText()
        {
            instance = new EmptyText();
        }

        private EmptyText()
        {
        }

        public string Localize()
        {
            return string.Empty;
        }
    }
}
