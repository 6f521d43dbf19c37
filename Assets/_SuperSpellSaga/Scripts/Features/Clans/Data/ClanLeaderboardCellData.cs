using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Data
{
    /// <summary>
    /// One clan in a clan leaderboard: its rank, rank change and clan score; the player's own clan
    /// counts as self.
    /// </summary>
    public class ClanLeaderboardCellData : ALeaderboardCellData
    {
        public Clan Clan { get; set; }

        public override int Rank { get; set; }

        public override int RankDelta { get; set; }

        public override int Score => Clan.Score;

        public override string Tag => Clan.Tag;

        public override string Name => Clan.Name;

        public override bool IsSelf => GlobalContext.GetService<ClanService>().IsPlayerClan(Clan.Tag);
    }
}
