using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.ModificationModels;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api
{
	/// <summary>
	/// Combined spell power modifier. Modifies spell power and total spell power.
	/// </summary>
	/// <remarks>
	/// In C++ we would use private inheritance, so we could conveniently override both modification models.
	/// Hence, we would be able to use the same spell power modifier as a modification model and an upgrade model!
	/// In C#, we cannot write a class that inherits from two interfaces and <b>implements them privately</b>.
	/// </remarks>
	public interface ISpellPowerModifier
	{
		/// <summary>
		/// Modifies the spell power.
		/// </summary>
		/// <param name="spellChain"></param>
		/// <param name="spellPower">The spell power to modify.</param>
		/// <returns>
		/// 	The modification result.
		/// </returns>
		SpellPowerModificationResult ModifySpellPower( ISpellChain spellChain, ObscuredInt spellPower );

		/// <summary>
		/// Modifies the total spell power.
		/// </summary>
		/// <param name="spellChain"></param>
		/// <param name="totalSpellPower">The total spell power to modify.</param>
		/// <param name="unmodifiedTotalSpellPower">Is filled by the framework.</param>
		/// <returns>
		/// 	The modification result.
		/// </returns>
		SpellPowerModificationResult ModifyTotalSpellPower( ISpellChain spellChain, 
		                                                    ObscuredInt totalSpellPower, 
		                                                    ObscuredInt unmodifiedTotalSpellPower );
	}

	/// <summary>
	/// To be implemented and used by TokenLevelBasedSpellPowerModifiers.
	/// </summary>
	public interface ITokenLevelBasedModifier
	{
		/// <summary>
		/// Must be called before the modifier is used, so that the token's level is known.
		/// </summary>
		void SetTokenLevel( ObscuredInt tokenLevel );
	}
}
