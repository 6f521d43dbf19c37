/*
 * Derives the win-count reward state from timePassed and winCount. It returns Cooldown until
 * timePassed reaches 86400, then Charging below five wins, else Collectable; the literals match
 * CooldownDuration and RequiredWinCount. Example: timePassed 90000 and winCount 3 give Charging.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WinCountReward
{
	public static class WinCountRewardHelper
	{
		public const int RequiredWinCount = 5;

		public const int CooldownDuration = 86400;

		public static EWinCountRewardStates GetState(int timePassed, int winCount)
		{
			if (timePassed >= 86400)
			{
				if (winCount < 5)
				{
					return EWinCountRewardStates.Charging;
				}
				return EWinCountRewardStates.Collectable;
			}
			return EWinCountRewardStates.Cooldown;
		}
	}
}
