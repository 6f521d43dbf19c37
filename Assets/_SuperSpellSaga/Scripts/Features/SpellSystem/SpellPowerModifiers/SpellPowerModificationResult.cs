/*
 * Pairs a resulting power with a flag that says whether a modifier changed it. Unchanged and
 * Modified set the flag outright, while FromPowerDelta derives it by comparison: 10 to 10 gives
 * false, 10 to 7 gives true.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers
{
	public struct SpellPowerModificationResult
	{
		public ObscuredInt Power;
		public ObscuredBool HasBeenModified;

		public static SpellPowerModificationResult Unchanged(ObscuredInt power)
		{
			return new SpellPowerModificationResult
			{
				Power = power,
				HasBeenModified = false
			};
		}
		
		/// <summary>
		/// Sets the flag even when the value is the same, so adding zero still counts as modified.
		/// </summary>
		public static SpellPowerModificationResult Modified(ObscuredInt power)
		{
			return new SpellPowerModificationResult
			{
				Power = power,
				HasBeenModified = true
			};
		}

		public static SpellPowerModificationResult FromPowerDelta(ObscuredInt originalPower, ObscuredInt newPower)
		{
			return new SpellPowerModificationResult
			{
				Power = newPower,
				HasBeenModified = (originalPower != newPower)
			};
		}
	}
}
