using Assets._SuperSpellSaga.Scripts.Features.Ads.Services;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using _SuperSpellSaga.Scripts.IronSourceSdk;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using UnityEngine;
// ReSharper disable once CheckNamespace

namespace Assets._SuperSpellSaga.Scripts.Features.Ads
{
    public class AdConfig : IConfigEntry
    {
        private readonly GameObject ironSourceEventsPrefab;

        public AdConfig(GameObject ironSourceEventsPrefab)
        {
            this.ironSourceEventsPrefab = ironSourceEventsPrefab;
        }

        public void Bind(IBinder binder)
        {
#if UNITY_EDITOR
            IIronSourceSdkService ironSourceSdkService = new IronSourceSdkMockService();
#else
            IIronSourceSdkService ironSourceSdkService = new IronSourceSdkService();
#endif

            Object.Instantiate(ironSourceEventsPrefab);
            
            binder.BindService<AdService>(new AdService(ironSourceSdkService));
        }
    }
}
