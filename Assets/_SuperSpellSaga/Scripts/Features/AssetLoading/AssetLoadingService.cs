/*
 * Thin wrapper over Unity's Resources API. It loads assets by a path relative to a Resources
 * folder, returns null and logs a warning for empty paths or assets it cannot find, and unloads
 * through Resources.UnloadAsset.
 */
using GameUtilities.Communication.Services.api;
using Object = UnityEngine.Object;
using Galbezo.Scripts.Logger;

// ReSharper disable once CheckNamespace

namespace Assets._SuperSpellSaga.Scripts.Features.AssetLoading
{
    public class AssetLoadingService : IService
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AssetLoadingService));

        public T LoadAsset<T>(string assetPath) where T : Object
        {
            if (string.IsNullOrEmpty(assetPath))
            {
                LOGGER.LogWarning("Asset path is null or empty!");
                return null;
            }

            // Resources.Load returns null when nothing of type T exists at that path, and the
            // caller also gets that null after the warning.
            var asset = UnityEngine.Resources.Load<T>(assetPath);

            if (asset == null)
            {
                LOGGER.LogWarning("Could not load asset at path '{0}'!", assetPath);
            }

            return asset;
        }

        public void UnloadAsset<T>(T asset) where T : Object
        {
            // Resources.UnloadAsset is meant for individual assets, not for GameObjects or
            // components.
            UnityEngine.Resources.UnloadAsset(asset);
        }
    }
}
