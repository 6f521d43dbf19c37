/*
 * Joins the localized output of an ordered list of texts, putting the delimiter only between parts
 * and never after the last one.
 */
using System.Collections.Generic;
using System.Text;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class LocalizedTextChain : ILocalizedText
    {
        public string Delimiter = string.Empty;

        private readonly List<ILocalizedText> parts;

        public LocalizedTextChain(string delimiter, params ILocalizedText[] parts)
        {
            Delimiter = delimiter;
            this.parts = new List<ILocalizedText>(parts);
        }

        public void Add(ILocalizedText text)
        {
            parts.Add(text);
        }

        public void Clear()
        {
            parts.Clear();
        }

        public string Localize()
        {
            // An empty chain returns an empty string; this also keeps the parts.Count - 1 index
            // below from going negative.
            if (parts.Count == 0)
                return string.Empty;

            var builder = new StringBuilder();
            // Delimiter is a public field and may be set to null, which is treated as empty.
            var delimiter = Delimiter ?? string.Empty;
            // For parts A, B, C with ", " the loop appends "A, " and "B, ", and then the last part
            // alone yields "A, B, C".
            for (int i = 0; i < parts.Count - 1; i++)
            {
                var part = parts[i];
                builder.Append(part.Localize());
                builder.Append(delimiter);
            }

            builder.Append(parts[parts.Count - 1].Localize());

            return builder.ToString();
        }
    }
}
