/*
 * A fixed table of the game's error codes, each pairing a numeric value with localization keys for
 * a header and a description. Many entries share the same text, so only the number tells them
 * apart, and GameErrorCode turns it into a "#" code label. Values run from 255 to 277, and 264 to
 * 266 have no entry. The fields are static readonly, so each code is built once and shared.
 */
namespace Assets._SuperSpellSaga.Scripts.Constants
{
    public static class ErrorCodes
    {
        /// <summary>
        /// Default, OutOfSync, BackendError, Exception, UnknownBackendError, Forbidden, NotYetReady
        /// and NotFound all show the same general header and description; only their numbers
        /// differ.
        /// </summary>
        public static readonly GameErrorCode Default = new GameErrorCode(255, "label_ex_general_header", "label_ex_general_description");
        public static readonly GameErrorCode NoConnection = new GameErrorCode(256, "label_ex_no_internet_header", "label_ex_no_internet_description");
        /// <summary>
        /// BackendTimeout shows the same no-internet texts as NoConnection, ServerNotReachable and
        /// InvalidIpAdress.
        /// </summary>
        public static readonly GameErrorCode BackendTimeout = new GameErrorCode(257, "label_ex_no_internet_header", "label_ex_no_internet_description");
        public static readonly GameErrorCode OutOfSync = new GameErrorCode(258, "label_ex_general_header", "label_ex_general_description");
        public static readonly GameErrorCode MultipleDevices = new GameErrorCode(259, "label_ex_multipleDevices_header", "label_ex_multipleDevices_description");
        /// <summary>
        /// These entries keep the general header but have their own description key.
        /// </summary>
        public static readonly GameErrorCode NoMatchServerConnection = new GameErrorCode(260, "label_ex_general_header", "label_ex_no_matchserver_connection");
        public static readonly GameErrorCode UpdateRequired = new GameErrorCode(261, "label_ex_update_header", "label_ex_update_description");
        public static readonly GameErrorCode ServerNotReachable = new GameErrorCode(262, "label_ex_no_internet_header", "label_ex_no_internet_description");
        public static readonly GameErrorCode InvalidIpAdress = new GameErrorCode(263, "label_ex_no_internet_header", "label_ex_no_internet_description");
        public static readonly GameErrorCode FriendmatchTimeout = new GameErrorCode(267, "label_ex_general_header", "label_ex_friendmatch_timeout_description");
        public static readonly GameErrorCode NoBillingaccount = new GameErrorCode(268, "label_ex_general_header", "label_ex_no_billing_account_description");
        public static readonly GameErrorCode NegativeCurrencies = new GameErrorCode(269, "label_ex_negative_currencies_header", "label_ex_negative_currencies_description");
        public static readonly GameErrorCode ShopNotInitialized = new GameErrorCode(270, "label_ex_no_internet_header", "label_ex_shop_not_initialized_description");
        public static readonly GameErrorCode BackendError = new GameErrorCode(271, "label_ex_general_header", "label_ex_general_description");
        public static readonly GameErrorCode Exception = new GameErrorCode(272, "label_ex_general_header", "label_ex_general_description");
        public static readonly GameErrorCode UnknownBackendError = new GameErrorCode(273, "label_ex_general_header", "label_ex_general_description");
        /// <summary>
        /// Banned takes its header and message from the ban popup keys instead of the label_ex_
        /// family.
        /// </summary>
        public static readonly GameErrorCode Banned = new GameErrorCode(274, "label_header_bannedPopUp", "label_message_bannedPopUp");
        public static readonly GameErrorCode Forbidden = new GameErrorCode(275, "label_ex_general_header", "label_ex_general_description");
        public static readonly GameErrorCode NotYetReady = new GameErrorCode(276, "label_ex_general_header", "label_ex_general_description");
        public static readonly GameErrorCode NotFound = new GameErrorCode(277, "label_ex_general_header", "label_ex_general_description");
    }
}
