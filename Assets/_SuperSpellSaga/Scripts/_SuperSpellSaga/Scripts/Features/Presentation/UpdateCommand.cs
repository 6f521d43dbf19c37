/*
 * Flag test for toggle UI tags, plus an empty FlagsEnum property attribute.
 */
using _SuperSpellSaga.Scripts.Features.Presentation;
using _SuperSpellSaga.Scripts.Features.Presentation.UIComponents.Items;
using UnityEngine;

namespace _SuperSpellSaga.Scripts.Features.Presentation
{
    public static class UITagExtension
    {
        /// <summary>
        /// True only if all bits of uiTag are set: with tag A|B, querying A passes and querying A|C
        /// fails.
        /// </summary>
        public static bool HasUITag(this UIToggleComponent c, UITag uiTag)
        {
            return ((c.UITag & uiTag) == uiTag);
        }
    }
    
    public class FlagsEnumAttribute : PropertyAttribute
    {

    }
}
