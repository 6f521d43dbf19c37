/*
 * Combines existing cheats into one. It finishes the tutorial, runs seven backend cheats that
 * unlock heroes, skins and spells and grant currencies, credits and tokens, then reloads the menu
 * last.
 */
using Assets._SuperSpellSaga.Scripts.Network;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
	public class UnlockEverythingCheat : ICheat
	{
		public string Name => "Join paradise";

		public void Execute()
		{
			new FinishTutorialCheat().Execute();
			new SimpleBackendCheat(string.Empty, "unlockHeroes").Execute();
			new SimpleBackendCheat(string.Empty, "unlockAllSkins").Execute();
			new SimpleBackendCheat(string.Empty, "unlockSpells").Execute();
			new SimpleBackendCheat(string.Empty, "getSoftCurrency").Execute();
			new SimpleBackendCheat(string.Empty, "getHardCurrency").Execute();
			new SimpleBackendCheat(string.Empty, "getCredits").Execute();
			new SimpleBackendCheat(string.Empty, "getUnlockTokens").Execute();
			new ReloadMenuCheat().Execute();
		}
	}
}
