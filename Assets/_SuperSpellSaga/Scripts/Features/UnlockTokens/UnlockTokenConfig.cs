/*
 * Binds a new UnlockTokenService into the binder, then registers the UNLOCK_TOKENS feature with
 * FeatureService as LOCKED, gated by an AreaFeatureBarrier constructed with the value 3.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.UnlockTokens {
  using Features.FeatureUnlock;
  using Features.FeatureUnlock.Barriers;
  using Features.FeatureUnlock.Enums;
  using GameUtilities.Communication.Configs.api;
  using GameUtilities.Communication.Registries.api;
  using GameUtilities.Communication.Registries.impl;

  public class UnlockTokenConfig : IConfigEntry {
    public void Bind(IBinder binder) {
      binder.BindService<UnlockTokenService>(new UnlockTokenService());
      // FeatureService is looked up from GlobalContext here, so it must already be registered when
      // Bind runs.
      GlobalContext.GetService<FeatureService>().RegisterFeature(EFeatures.UNLOCK_TOKENS, EFeatureStatus.LOCKED, new AreaFeatureBarrier(3));
    }
  }
}
