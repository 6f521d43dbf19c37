/*
 * Holds store-page and legal-page addresses as compile-time constants. There is one each for the
 * Android store, the iOS store, the privacy policy and the terms of service.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Common.Helpers {
    public class UrlConstants {
        public const string AndroidStore = "https://play.google.com/store/apps/details?id=com.lanralio.superspellheroes";
        public const string iOS_Store = "https://itunes.apple.com/app/id1406380550";
        public const string PrivacyPolicy = "https://galbezo.com/privacy/";
        public const string TermsOfService = "https://galbezo.com/terms-of-service/";
    }
}
