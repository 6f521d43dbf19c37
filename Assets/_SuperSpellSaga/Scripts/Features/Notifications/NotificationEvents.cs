/*
 * Integer ids for notification events, grouped in regions: spells in the single digits, skins from
 * 11, hero at 21, and the last region from 101.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Notifications
{
    public static class NotificationEvents
    {
        #region Spells

        public const int SpellUnlocked = 1;

        public const int SpellUpgrade = 2;

        #endregion Spells

        #region Skins

        public const int SkinUnlocked = 11;

        public const int SkinDiscovered = 12;

        #endregion Skins

        #region Hero

        public const int HeroUnlocked = 21;

        #endregion Hero

        #region KTPlay

        public const int KTPlayActivity = 101;

        public const int KTPlayActivity_Tab = 102;

        #endregion KTPlay
    }
}
