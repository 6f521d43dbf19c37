using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Network.Data;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Entities
{
    /// <summary>
    /// The members of one clan. Search results carry only the member count, so MemberCount is the
    /// backend's count until a member list has been loaded.
    /// </summary>
    public class ClanMemberStorage : IDisposable
    {
        private readonly Clan clan;
        private readonly List<ClanMember> members = new List<ClanMember>();
        private int memberCount;

        public ClanMemberStorage(Clan clan)
        {
            this.clan = clan;
        }

        public int MemberCount => memberCount;

        public bool IsFull => memberCount >= clan.MaximalMemberCount;

        public List<ClanMember> GetMembers()
        {
            return members;
        }

        /// <summary>
        /// Returns null when no member has the tag.
        /// </summary>
        public ClanMember GetClanMember(string tag)
        {
            return members.Find(member => member.Tag == tag);
        }

        public ClanMember AddMember(BackendClanMember data)
        {
            ClanMember member = new ClanMember(clan, data);
            members.Add(member);
            memberCount = members.Count;
            return member;
        }

        public void RemoveMember(ClanMember member)
        {
            if (members.Remove(member))
            {
                member.Dispose();
                memberCount = members.Count;
            }
        }

        /// <summary>
        /// Without a member list only the count is taken. With a list, members are matched by tag:
        /// known members are updated in place (so references to them stay valid), new ones are
        /// added and missing ones removed.
        /// </summary>
        public void Update(List<BackendClanMember> memberList, int backendMemberCount)
        {
            if (memberList == null)
            {
                memberCount = backendMemberCount;
                return;
            }

            List<ClanMember> removed = members.FindAll(member => !memberList.Exists(data => data.tag == member.Tag));
            foreach (ClanMember member in removed)
            {
                RemoveMember(member);
            }

            foreach (BackendClanMember data in memberList)
            {
                ClanMember member = GetClanMember(data.tag);
                if (member != null)
                {
                    member.Update(data);
                }
                else
                {
                    AddMember(data);
                }
            }

            memberCount = members.Count;
        }

        public void Dispose()
        {
            foreach (ClanMember member in members)
            {
                member.Dispose();
            }
        }
    }
}
