/*
 * Checks a player name: it is valid only when it is non-empty, 3 to 30 characters long inclusive,
 * and free of characters that LocalizationService reports as unsupported. For example, "Al" fails
 * on length. The length checks run before the service lookup.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SetPlayerName
{
    public class PlayerNameHelper
    {
        public const int MinPlayerNameLength = 3;
        public const int MaxPlayerNameLength = 30;

        public static bool IsPlayerNameValid(string playerName)
        {
            if (string.IsNullOrEmpty(playerName))
            {
                return false;
            }

            if (playerName.Length < MinPlayerNameLength)
            {
                return false;
            }

            if (playerName.Length > MaxPlayerNameLength)
            {
                return false;
            }

            var localization = GlobalContext.GetService<LocalizationService>();
            if (localization.ContainsUnsupportedChars(playerName))
            {
                return false;
            }

            return true;
        }
    }

}
