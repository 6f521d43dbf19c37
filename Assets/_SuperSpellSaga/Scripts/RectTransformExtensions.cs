using UnityEngine;

/// <summary>
/// Declared in the global namespace: its callers name no shared namespace for it.
/// </summary>
public static class RectTransformExtensions
{
    /// <summary>
    /// The component's transform as a RectTransform; null when the object has a plain Transform.
    /// </summary>
    public static RectTransform rectTransform(this Component component)
    {
        return component.transform as RectTransform;
    }
}
