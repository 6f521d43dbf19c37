/*
 * Callback contract for objects that are told when a prefab instance has been created.
 */
using UnityEngine;

namespace Assets.Prefabed.Runtime
{
    public interface IPrefabLinkListener
    {
        void OnPrefabInstantiated(GameObject instance);
    }
}
