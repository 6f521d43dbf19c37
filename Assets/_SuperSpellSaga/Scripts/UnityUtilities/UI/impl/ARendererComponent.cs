using UnityEngine;
using UnityUtilities.UI.api;

namespace UnityUtilities.UI.impl
{
    /// <summary>
    /// A component that shows a piece of data.
    /// </summary>
    public abstract class ARendererComponent<T> : MonoBehaviour, IRenderer<T>
    {
        public abstract void SetData(T data);
    }
}
