/*
 * Loads assets through Unity's Resources.Load, which returns null when no asset of type T exists
 * at the path.
 */
using GameUtilities.Communication.Services.api;
using UnityEngine;
using UnityUtilities.Persistence.api;

namespace UnityUtilities.Persistence.impl
{
    public class ResourcesAssetLoader : IAssetLoader, IService
    {
        public T LoadAsset<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }
    }
}
