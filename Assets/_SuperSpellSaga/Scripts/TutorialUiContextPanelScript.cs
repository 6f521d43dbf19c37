using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the screen areas a tutorial step treats as clickable and provides a show hook for
/// subclasses.
/// </summary>
public class TutorialUiContextPanelScript : MonoBehaviour
{
   [SerializeField] private List<RectTransform> clickableAreas;

   public List<RectTransform> ClickableAreas => clickableAreas;

   public virtual void OnShow()
   {
   }
}
