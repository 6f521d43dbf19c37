namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    /// <summary>
    /// These values are set explicitly from 1, so 0 matches none of them. Serialized data relies on
    /// these numbers, so existing values must not be renumbered.
    /// </summary>
    public enum EEffectMetaInformation
    {
        /// <summary>
        /// Archery - Triple Arrow
        /// Spells who break enemy's spell effects
        /// => Shields, Curses, etc..
        /// </summary>
        Breakable = 1,

        /// <summary>
        /// Effect, that will eventually lead the target to lose from winning projectiles
        /// </summary>
        Attack = 2,

        /// <summary>
        /// Effect, that has the ability to intercept attacks coming towards it
        /// </summary>
        Block = 3,
        /// <summary>
        /// Effect, that will eventually lead the own player to win from opposing projectiles
        /// </summary>
        Blockable = 4,

        /// <summary>
        /// Provide beneficial effects to oneself.
        /// => Damage boost, block boost, etc..
        /// </summary>
        Utility = 5,

        /// <summary>
        /// Provide beneficial effects to oneself.
        /// => Damage boost, block boost, etc..
        /// </summary>
        Buff = 6,

        /// <summary>
        /// Provide negative effects to the opponent.
        /// => Curses, etc..
        /// </summary>
        Debuff = 7,

        /// <summary>
        /// Effect, that will eventually lead the own player to regain mana
        /// </summary>
        Mana = 8,

        /// <summary>
        /// Spells that deal damage or debuff oneself
        /// </summary>
        SelfHarming = 9,

        /// <summary>
        /// Counter element Fire
        /// </summary>
        CounterFire = 10,
        /// <summary>
        /// Counter element Nature
        /// </summary>
        CounterNature = 11,
        /// <summary>
        /// Counter element Earth
        /// </summary>
        CounterEarth = 12,
        /// <summary>
        /// Counter element Water
        /// </summary>
        CounterWater = 13,
        /// <summary>
        /// Gathers attention
        /// </summary>
        Aggro = 14,
        /// <summary>
        /// Effect, that heals the target by reducing received damage.
        /// </summary>
        Heal = 15
    }
}
