/*
 * Accepts a clan name only if it is non-empty and 3 to 30 characters long inclusive, so a
 * 2-character name fails and a 30-character name passes.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Helpers
{
    public class ClanNameHelper
    {
        public const int MinNameLength = 3;
        public const int MaxNameLength = 30;

        public static bool IsValid(string clanName)
        {
            if (string.IsNullOrEmpty(clanName) || clanName.Length < MinNameLength || clanName.Length > MaxNameLength)
                return false;
            return true;
        }
    }
}
