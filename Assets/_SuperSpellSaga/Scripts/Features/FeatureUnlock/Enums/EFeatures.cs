/*
 * Features that can be gated, with DEFAULT as value 0 and shop, clan, token and community entries.
 */
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;

namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums
{
    public enum EFeatures
    {
        DEFAULT,
        SHOP_IDLE_REWARD,
        SHOP_AD_OFFER,
        SHOP_KEY_PACK,
        CLANS,
        UNLOCK_TOKENS,
        COMMUNITY
    }
}
