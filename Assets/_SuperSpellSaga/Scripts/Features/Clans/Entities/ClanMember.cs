using System;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Entities
{
    /// <summary>
    /// One member of a clan: score entry, member level (0 to 3, 3 is the leader), online status
    /// from the chat and an optional open spell point request.
    /// </summary>
    public class ClanMember : IDisposable
    {
        public Clan Clan { get; private set; }

        public PlayerScore Score { get; private set; }

        public int Level { get; private set; }

        public FriendOnlineStatusVo Status { get; private set; }

        public SpellPointRequest SpellPointRequest { get; private set; }

        public string Tag => Score.Tag;

        public string Name => Score.Name.Value;

        public bool IsLocalPlayer => Score.IsLocalPlayer;

        public ClanMember(Clan clan, BackendClanMember data)
        {
            Clan = clan;
            Score = data.scoreObject != null ? new PlayerScore(data.scoreObject) : new PlayerScore();
            // The member tag wins over the score entry's tag, since members are looked up by it.
            Score.Tag = data.tag;
            Status = new FriendOnlineStatusVo(data.tag, EPlayerStatus.OFFLINE, EPlayerStatus.OFFLINE, string.Empty);
            Level = data.level;
            Update(data.spellPointRequest);
        }

        /// <summary>
        /// Takes the backend state over; the online status is kept since it comes from the chat.
        /// </summary>
        public void Update(BackendClanMember data)
        {
            if (data.scoreObject != null)
            {
                Score.Update(new PlayerScore(data.scoreObject));
            }

            Score.Tag = data.tag;
            Level = data.level;
            Update(data.spellPointRequest);
        }

        /// <summary>
        /// The same request (same spell and creation time) is updated in place, so holders of the
        /// request object see the new values; another request replaces it, and null removes it.
        /// </summary>
        public void Update(BackendSpellPointRequest request)
        {
            if (request == null)
            {
                UpdateSpellPointRequest(null);
            }
            else if (SpellPointRequest != null && SpellPointRequest.IsSameRequest(request))
            {
                SpellPointRequest.Update(request);
            }
            else
            {
                UpdateSpellPointRequest(new SpellPointRequest(request));
            }
        }

        public void UpdateLevel(int level)
        {
            Level = level;
        }

        public void UpdateStatus(EPlayerStatus status, string statusMessage)
        {
            Status = new FriendOnlineStatusVo(Tag, status, Status.status, statusMessage);
        }

        public void UpdateSpellPointRequest(SpellPointRequest request)
        {
            if (SpellPointRequest != null && SpellPointRequest != request)
            {
                SpellPointRequest.Dispose();
            }

            SpellPointRequest = request;
        }

        public void RemoveSpellRequest()
        {
            UpdateSpellPointRequest(null);
        }

        public ILocalizedText GetLevelText()
        {
            return GlobalContext.GetService<ClanService>().GetMemberLevelName(Level);
        }

        public BackendClanMember ToBackend()
        {
            return new BackendClanMember
            {
                tag = Tag,
                scoreObject = Score.ToBackend(),
                level = Level,
                spellPointRequest = SpellPointRequest != null ? SpellPointRequest.ToBackend() : null
            };
        }

        public void Dispose()
        {
            UpdateSpellPointRequest(null);
        }
    }
}
