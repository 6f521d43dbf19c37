/*
 * Registers a single new AssetLoadingService instance with the binder as the service for its own
 * type.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;

// ReSharper disable once CheckNamespace

namespace Assets._SuperSpellSaga.Scripts.Features.AssetLoading
{
    public class AssetLoadingConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            binder.BindService<AssetLoadingService>(new AssetLoadingService());
        }
    }
}
