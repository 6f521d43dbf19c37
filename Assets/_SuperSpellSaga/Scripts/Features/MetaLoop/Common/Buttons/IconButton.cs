/*
 * Button whose icon sprite can be swapped and whose icon rect can be scaled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons
{
  public class IconButton : BaseButton
  {
    [SerializeField] private Image iconContainer;

    public void SetIcon(Sprite icon, float size = 1, bool preserveAspect = false)
    {
      iconContainer.preserveAspect = preserveAspect;
      iconContainer.sprite = icon;
      var rectTransform = iconContainer.rectTransform;
      // Scales the current size rather than a stored base size, so repeated calls compound: a
      // 100x100 icon with size 1.5 becomes 150x150, then 225x225 on a second call.
      rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransform.rect.height * size);
      rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.rect.width * size);
    }
  }
}
