using UnityEngine;
using UnityUtilities.Communication.Signals.impl;

namespace UnityUtilities.Common
{
    /// <summary>
    /// Tells listeners when its game object is destroyed.
    /// </summary>
    public class GameObjectObserver : MonoBehaviour
    {
        public readonly Signal OnDestroySignal = new Signal();

        private void OnDestroy()
        {
            OnDestroySignal.Dispatch();
        }
    }
}
