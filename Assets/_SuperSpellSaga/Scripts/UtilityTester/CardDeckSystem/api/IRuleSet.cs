using System.Collections.Generic;

namespace UtilityTester.CardDeckSystem.api
{
	/// <summary>
	/// Interface my ruleset implementations.
	/// </summary>
	public interface IRuleSet<TRule> : IEnumerable<TRule>
	{
		/// <summary>
		/// Get rule by type.
		/// </summary>
		T GetRule<T>() where T : TRule;
	}
}
