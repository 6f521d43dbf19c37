/*
 * Keeps one player's health bar and hit point label in step with that player. SetPlayer draws the
 * bar at once. After that, max HP and hit point changes for the same player animate the bar, and
 * the start of sudden death redraws it without animation. Listeners exist only while the component
 * is enabled, so changes made while it is disabled appear only at the next signal or SetPlayer
 * call.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Models;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views {
	public class CharacterHitpointsPanel : MonoBehaviour, IPlayerView {
		[SerializeField] private Healthbar hitPointsBar;
		[SerializeField] private LocalizedTextComponent hitPointsTxt;

		private SuperSpellPlayer player;

		/// <summary>
		/// Both texts are built once in Awake and reused by UpdateUI, which only swaps the number
		/// or which of the two texts the label shows.
		/// </summary>
		private LocalizedNumber hitPointsText;
		private LocalizedText immortalText;

		private void Awake() {
			immortalText = new LocalizedText("label_immortal_characterHitPointsPanel");
			hitPointsText = new LocalizedNumber(0, false);
		}

		private void OnEnable() {
			GlobalContext.GetSignal<PlayerMaxHpChangedSignal>().AddListener(OnPlayerMaxHpChanged);
			GlobalContext.GetSignal<PlayerHitpointsChangedSignal>().AddListener(OnPlayerHitpointsChanged);
			GlobalContext.GetSignal<SuddenDeathModeStartedSignal>().AddListener(OnSuddenDeathStarted);
		}

		private void OnDisable() {
			GlobalContext.GetSignal<PlayerMaxHpChangedSignal>().RemoveListener(OnPlayerMaxHpChanged);
			GlobalContext.GetSignal<PlayerHitpointsChangedSignal>().RemoveListener(OnPlayerHitpointsChanged);
			GlobalContext.GetSignal<SuddenDeathModeStartedSignal>().RemoveListener(OnSuddenDeathStarted);
		}

		private void OnImmortalityChanged(SuperSpellPlayer player, bool isImmortal) {
			if (player == this.player)
				UpdateUI(false);
		}

		/// <summary>
		/// The previous and new values are ignored; UpdateUI rereads the player's current hit
		/// points, so only the player match matters here.
		/// </summary>
		private void OnPlayerHitpointsChanged(SuperSpellPlayer player, ObscuredInt previousHitPoints, ObscuredInt newHitpoints)  {
			if (player == this.player)
				UpdateUI(false);
		}

		private void OnPlayerMaxHpChanged(SuperSpellPlayer player, ObscuredInt delta) {
			if (player == this.player)
				UpdateUI(false);
		}

		public void SetPlayer(SuperSpellPlayer player) {
			this.player = player;

			// A null player is stored, but nothing is redrawn, so the last shown values stay in
			// place.
			if (player != null) {
				UpdateUI(true);

				// Initial setup when changing player
				hitPointsBar.SetPercentage((int) player.Hitpoints / (float) player.MaxHitpoints);
			}
		}

		private void OnSuddenDeathStarted() {
			UpdateUI(true);
		}

		private void UpdateUI(bool instant) {
			// Fraction of max HP: 30 of 120 hit points gives 0.25. ObscuredInt values are read
			// through their implicit int conversion.
			float percentage = player.Hitpoints / (float) player.MaxHitpoints;

			if (instant)
				hitPointsBar.SetPercentage(percentage);
			else
				hitPointsBar.AnimatePercentage(percentage);

			// The immortal label replaces the number only at zero hit points or below; an immortal
			// player above zero still shows the number.
			if (player.Hitpoints <= 0 &&
			    GlobalContext.GetModel<IMatchDamageModel>().IsPlayerImmortal(player)) {
				hitPointsTxt.SetText(immortalText);
			}
			else {
				hitPointsText.SetNumber(player.Hitpoints);
				hitPointsTxt.SetText(hitPointsText);
			}
		}
	}
}
