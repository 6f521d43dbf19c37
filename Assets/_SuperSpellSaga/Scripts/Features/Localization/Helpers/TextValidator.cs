/*
 * Detects or strips characters that the TextMeshPro default font asset cannot render. A shared
 * static set records the characters already checked during one call, so each distinct character is
 * tested against the font only once. The set is cleared before every return, so each call starts
 * empty.
 */
using System.Collections.Generic;
using System.Text;
using TMPro;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Helpers
{
    public class TextValidator
    {
        private static readonly HashSet<char> checkSet;

        static TextValidator()
        {
            checkSet = new HashSet<char>();
        }

        public static bool ContainsUnsupportedChars(string text)
        {
            // Null or empty text has nothing to render and counts as fully supported.
            if (string.IsNullOrEmpty(text))
                return false;

            foreach (char character in text)
            {
                if (!checkSet.Contains(character))
                {
                    checkSet.Add(character);
                    // Passing true also searches the font's fallback fonts before declaring a
                    // character missing.
                    if (!TMP_Settings.defaultFontAsset.HasCharacter(character, true))
                    {
                        // Cleared before the early return as well, so the next call does not skip
                        // characters recorded by this one.
                        checkSet.Clear();
                        return true;
                    }
                }
            }

            checkSet.Clear();
            return false;
        }

        public static string RemoveUnsupportedChars(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            StringBuilder textBuilder = new StringBuilder(text);
            // The loop reads the original string, so indices are unaffected by removals in the
            // builder.
            for (int i = 0; i < text.Length; i++)
            {
                char character = text[i];
                if (!checkSet.Contains(character))
                {
                    checkSet.Add(character);
                    if (!TMP_Settings.defaultFontAsset.HasCharacter(character, true))
                    {
                        // Replace removes every occurrence at once, and the set keeps later copies
                        // of the same character from being tested again.
                        textBuilder.Replace(character.ToString(), string.Empty);
                    }
                }
            }

            checkSet.Clear();
            return textBuilder.ToString();
        }
    }
}
