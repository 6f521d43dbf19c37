namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers
{
	/// <summary>
	/// Lower values run first, so Damage at 0 runs before Heal, FlatBuff and Pierce at 1, and
	/// OneTimeShield at 79 runs just ahead of Shield at 80. Equal values such as Heal, FlatBuff and
	/// Pierce give no defined order among themselves.
	/// </summary>
	public static class EffectPriorities
	{
		// OBSOLETE if ordering is to be done by token application not by effect.
		// Lower value, priority - heigher priority, will be executed first.
		public const int Damage = 0;

		// Lower value, priority - heigher priority, will be executed first.
		public const int Heal = 1;

		// Lower value, priority - heigher priority, will be executed first.
		public const int FlatBuff = 1;

		// OBSOLETE if ordering is to be done by token application not by effect.
		public const int Rain = 101;

		// OBSOLETE if ordering is to be done by token application not by effect.
		public const int ReflectDamage = 100;

		// Lower value, priority - heigher priority, will be executed first.
		// OBSOLETE if ordering is to be done by token application not by effect.
		public const int Shield = 80;

		// Lower value, priority - heigher priority, will be executed first.
		// OBSOLETE if ordering is to be done by token application not by effect.
		public const int OneTimeShield = 79;

		// Lower value, priority - heigher priority, will be executed first.
		public const int Pierce = 1;
	}
}
