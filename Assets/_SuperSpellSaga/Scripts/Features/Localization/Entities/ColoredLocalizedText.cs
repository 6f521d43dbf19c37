/*
 * Wraps another localizable text. Each Localize call re-localizes the inner text and encloses it
 * in a rich-text color tag built from the stored color.
 */
using System.Text;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class ColoredLocalizedText : ILocalizedText
    {
        private readonly ILocalizedText text;
        private readonly Color color;

        public ColoredLocalizedText(ILocalizedText text, Color color)
        {
            this.text = text;
            this.color = color;
        }

        public string Localize()
        {
            var colorTextBuilder = new StringBuilder();
            // ToHtmlStringRGBA yields eight hex digits including alpha, so opaque red produces the
            // opening tag <color=#FF0000FF>.
            colorTextBuilder.AppendFormat("<color=#{0}>", ColorUtility.ToHtmlStringRGBA(color));
            colorTextBuilder.Append(text.Localize());
            colorTextBuilder.Append("</color>");

            return colorTextBuilder.ToString();
        }
    }
}
