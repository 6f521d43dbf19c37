/*
 * Serializable snapshot of a player's clan membership: a flag, a name and an icon. It can be
 * copied from another IClanInfo or built from a Clan entity. The icon object is always allocated
 * so that icon data can be copied into it.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    [Serializable]
    public class ClanInfo : IClanInfo
    {
        // NOTE: fields should NOT be marked constant nor readonly because we want them to be serialized

        [SerializeField]
        private bool hasClan;
        public bool HasClan
        {
            get { return this.hasClan; }
            set { this.hasClan = value; }
        }

        [SerializeField]
        private string name;
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [SerializeField]
        private Scripts.Features.Clans.Entities.ClanIcon icon;
        public Scripts.Features.Clans.Entities.ClanIcon Icon
        {
            get { return this.icon; }
            set { this.icon = value; }
        }

        /// <summary>
        /// Allocating the icon here gives the CopyFrom calls in the other constructors a target.
        /// </summary>
        public ClanInfo() : base()
        {
            Icon = new Scripts.Features.Clans.Entities.ClanIcon();
        }

        public ClanInfo(IClanInfo source) : this()
        {
            HasClan = source.HasClan;

            // Name and icon are copied only when the source has a clan. Otherwise the name keeps
            // its default and the icon stays a fresh, empty instance.
            if (source.HasClan)
            {
                Name = source.Name;
                Icon.CopyFrom(source.Icon);
            }
        }

        public ClanInfo(Scripts.Features.Clans.Entities.Clan clan) : this()
        {
            if (clan != null)
            {
                HasClan = true;
                Name = clan.Name;
                Icon.CopyFrom(clan.Icon);
            }
            else
            {
                // A null clan yields HasClan false with an empty, non-null name.
                hasClan = false;
                Name = string.Empty;
            }
        }
    }
}
