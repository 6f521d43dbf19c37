/*
 * Joins several localized texts into one string. Parts keep their insertion order, and each one is
 * localized again on every Localize call. Delimiter goes between neighbouring parts but never at
 * either end.
 */
using System.Collections.Generic;
using System.Text;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class LocalizedTextConcat : ILocalizedText
    {
        private readonly List<ILocalizedText> parts;
        public string Delimiter = string.Empty;

        public LocalizedTextConcat(params ILocalizedText[] parts)
        {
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
            // An empty list returns early; otherwise parts[Count - 1] below would index -1.
            if (parts.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();
            // A null Delimiter is treated as empty.
            string delim = Delimiter ?? string.Empty;

            // The loop stops one part short so the last part gets no trailing delimiter; e.g.
            // parts A, B, C with ", " give "A, B, C".
            for (int i = 0; i < parts.Count - 1; i++)
            {
                ILocalizedText part = parts[i];
                builder.Append(part.Localize());
                builder.Append(delim);
            }

            builder.Append(parts[parts.Count - 1].Localize());

            return builder.ToString();
        }
    }
}
