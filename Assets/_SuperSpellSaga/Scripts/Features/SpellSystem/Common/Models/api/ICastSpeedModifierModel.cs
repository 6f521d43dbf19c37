using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;
using System;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api
{
    /// <summary>
    /// This model is used to store and apply cast speed modifiers.
    /// Cast speed modifiers can be added by various sources.
    /// Note that the mods will only be applied to the local player.
    /// </summary>
	public interface ICastSpeedModifierModel : IModel
    {
        /// <summary>
        /// Applies the current modifiers to the given casting speed value.
        /// </summary>
        ObscuredInt GetModifier(SuperSpellPlayer player, SpellDefinition spell, ObscuredInt value);
        /// <summary>
        /// Raised when the set of modifiers changes, so that cached cast speeds are worked out
        /// again.
        /// </summary>
        event Action OnModifiersChanged;
    }

    /// <summary>
    /// This model is used to store and apply block duration modifiers. <br/>
    /// Currently this is used for personal spell effects such as <see cref="ALL_MY_BLOCKS_ARE_ONE_SECOND_LONGER"/>
    /// Slightly stinky because reserved interfaces: IChargeBarModifier<> and (soon) IChargeBarModifierModel<>
    /// are used by the <see cref="SuperSpellPlayerChargebar"/> component the implement the actual slider logic. .
    /// </summary>
    public interface IChargeBarModifierModel : IModel
    {
        /// <summary>
        /// Takes a block duration and returns it after the modifiers for this player and spell are
        /// applied.
        /// </summary>
        ObscuredInt GetModifier( SuperSpellPlayer player, SpellDefinition spell, ObscuredInt value );
    }

    /// <summary>
    /// This model is used to store and apply healing effect modifiers. Healing a damage buff DOES modify the amount healed.
    /// </summary>
	public interface IHealEffectModifierModel : IModel
    {
        ObscuredInt GetModifier( SuperSpellPlayer player, SpellDefinition spell, ObscuredInt value );
    }
    
    /// <summary>
    /// This model is used to store and apply modifiers that modify the effected waves.
    /// Note that this model is initialized with server data, enabling its use for online 1v1s.
    /// </summary>
    public interface IWaveCardCountModifierModel : IModel
    {
        /// <summary>
        /// There is no spell argument here, so this modifier can only depend on the player.
        /// </summary>
        ObscuredInt GetModifier(SuperSpellPlayer player, ObscuredInt value);

    }
}
