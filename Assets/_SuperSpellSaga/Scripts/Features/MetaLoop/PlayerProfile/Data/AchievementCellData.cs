/*
 * Holds the data for one achievement cell: a player stat and whether its profile belongs to the
 * local player.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Data
{
    public class AchievementCellData
    {
        public bool IsLocalPlayer;
        public PlayerStat PlayerStat;
    }
}
