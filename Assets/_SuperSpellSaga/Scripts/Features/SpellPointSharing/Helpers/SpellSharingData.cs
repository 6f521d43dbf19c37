/*
 * Mutable holder for one sharing action: a requested spell, a target clan member and three integer
 * values. It has no logic and is the first payload of SpellPointsSharedSignal.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Helpers
{
    public class SpellSharingData
    {
        public SpellVO RequestedSpell { get; set; }

        public ClanMember TargetMember { get; set; }

        public int Income { get; set; }
        public int IncomePerPoint { get; set; }

        public int Amount { get; set; }
    }
}
