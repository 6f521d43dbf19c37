/*
 * Registers the KTplay integration at startup: Bind creates a "KTPlay" GameObject with the KTPlay
 * component, binds a KTplayService built around a new KTplayController, and registers the
 * COMMUNITY feature as locked behind an AreaFeatureBarrier(2).
 */
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Barriers;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.KTplay.Interface;
using Assets._SuperSpellSaga.Scripts.KTplay.Services;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.KTplay
{
  public class KTplayConfig : IConfigEntry
  {
    public void Bind(IBinder binder)
    {
      var ktplayWrapperObject = new GameObject("KTPlay");
      ktplayWrapperObject.AddComponent<KTPlay>();
      // DontDestroyOnLoad keeps the wrapper object alive through later scene loads and unloads.
      Object.DontDestroyOnLoad(ktplayWrapperObject);

      var widgetController = new KTplayController();
      KTplayService ktplayService = new KTplayService(widgetController);
      binder.BindService(ktplayService);

      GlobalContext.GetService<FeatureService>().RegisterFeature(EFeatures.COMMUNITY, EFeatureStatus.LOCKED, new AreaFeatureBarrier(2));
    }
  }
}
