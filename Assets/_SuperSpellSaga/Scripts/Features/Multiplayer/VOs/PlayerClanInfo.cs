/*
 * Holds a player's clan name, member level and clan icon, copied from a backend record; the icon
 * object is created once and updated in place.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Data;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class PlayerClanInfo
    {
        public string ClanName { get; set; }
        public int MemberLevel { get; set; }
        public ClanIcon ClanIcon { get; private set; }

        public PlayerClanInfo()
        {
            ClanIcon = new ClanIcon();
        }

        /// <summary>
        /// Overwrites the name and level, and passes the icon data into the existing ClanIcon
        /// instead of replacing it.
        /// </summary>
        public void Update(BackendPlayerClanInfo data)
        {
            ClanName = data.name;
            MemberLevel = data.memberLevel;
            ClanIcon.Update(data.icon);
        }
    }
}
