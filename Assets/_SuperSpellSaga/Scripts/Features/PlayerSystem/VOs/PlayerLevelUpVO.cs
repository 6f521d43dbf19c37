/*
 * Three immutable data carriers for player events: a heal with its actual and cast power, a level
 * change with its new and old level, and an XP gain with the earned amount. Each holds the
 * affected SuperSpellPlayer and sets all of its fields once, in its constructor.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs
{
    public class PlayerHealVO
    {
        public readonly SuperSpellPlayer Player;
        
        public readonly int ActualPower;
        public readonly int CastPower;

        public PlayerHealVO(SuperSpellPlayer player, int actualPower, int castPower)
        {
            Player = player;
            ActualPower = actualPower;
            CastPower = castPower;
        }
    }


    public class PlayerLevelUpVO
    {
        public readonly SuperSpellPlayer Player;
        public readonly ObscuredInt NewLevel;
        public readonly ObscuredInt OldLevel;

        /// <summary>
        /// The new level comes before the old one in the arguments, so callers must keep that
        /// order.
        /// </summary>
        public PlayerLevelUpVO(SuperSpellPlayer player, ObscuredInt newLevel, ObscuredInt oldLevel)
        {
            this.Player = player;
            NewLevel = newLevel;
            OldLevel = oldLevel;
        }
    }

    public class PlayerXpVO
    {
        public readonly SuperSpellPlayer Player;
        public readonly ObscuredInt EarnedXpAmount;

        public PlayerXpVO(SuperSpellPlayer player, ObscuredInt earnedXpAmount)
        {
            this.Player = player;
            EarnedXpAmount = earnedXpAmount;
        }
    }
}
