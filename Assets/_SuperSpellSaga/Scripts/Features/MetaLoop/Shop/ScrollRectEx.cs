using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    /// <summary>
    /// The scroll rect of the shop pages; its callers use only what a ScrollRect offers (content,
    /// onValueChanged).
    /// </summary>
    public class ScrollRectEx : ScrollRect
    {
    }
}
