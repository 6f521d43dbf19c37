using GameUtilities.Communication.Models.api;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api
{
    /// <summary>
    /// Model for spell power modifiers. Modifiers help to modify the spell power
    /// of the spell chain that is being cast. Examples:
    /// - Priestess hero power: Schele reads all spells as longer than they actually 
    /// are and therefore increases the damage because of the increased chain length. <br/>
    /// - All my 7 letter ending <b>spells</b> deal 40% more damage <br/>
    /// Note that this model does not care for tokens, because they are no part of this model. 
    /// </summary>
    public interface ISpellPowerModifierModel : IModel
    {
        /// <summary>
        /// Get spell power modifiers.
        /// </summary>
        /// <returns>List of spell power modifiers.</returns>
        List<ISpellPowerModifier> GetModifiers( SuperSpellPlayer player );
    }
}
