/*
 * Plays a level-up popup over the owner's grid when that player levels up, unless the enable
 * signal has turned popups off. The owner comes from SetPlayer, and popUps is indexed by level.
 * Every popup is hidden before the new one shows, so only one plays at a time.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views {
	public class LevelUpPopupProjector : MonoBehaviour, IPlayerView {
		[SerializeField] private LevelUpPopUp[] popUps;
		
		private SuperSpellPlayer owner;

		/// <summary>
		/// Starts enabled. SetLevelUpAnimationEnabledSignal switches it for every player, not just
		/// the owner.
		/// </summary>
		private ObscuredBool isAnimationEnabled = true;
		
		private void Start() {
			GlobalContext.GetSignal<PlayerLeveledUpSignal>().AddListener(OnLevelUp);
			GlobalContext.GetSignal<SetLevelUpAnimationEnabledSignal>().AddListener(OnSetLevelUpAnimationEnabled);
		}

		protected void OnDestroy() {
			GlobalContext.GetSignal<PlayerLeveledUpSignal>().RemoveListener(OnLevelUp);
			GlobalContext.GetSignal<SetLevelUpAnimationEnabledSignal>().RemoveListener(OnSetLevelUpAnimationEnabled);
		}

		public void SetPlayer(SuperSpellPlayer player) {
			owner = player;
		}

		[ExposeToEditor]
		private void CenterOnGrid() {
			if (owner != null) {
				var projection = GlobalContext.GetModel<IGridModel>().GridProjector.GetGrid(owner);
				if (projection != null) {
					transform.position = projection.GridCenter;
				}
			}
		}

		private void OnSetLevelUpAnimationEnabled(ObscuredBool isEnabled) {
			isAnimationEnabled = isEnabled;
		}
		
		private void OnLevelUp(PlayerLevelUpVO vo) {
			if (isAnimationEnabled && vo.Player == owner) {
				HideAllPopUps();
				CenterOnGrid();
				// Reads the player's current level, not a field of vo: level 3 shows popUps[2].
				// Levels below 1, levels past the end of the array, and empty slots show nothing.
				int level = vo.Player.Level - 1;
				if (level >= 0 && level < popUps.Length && popUps[level] != null) {
					popUps[level].Show();
				}
			}
		}

		private void HideAllPopUps() {
			foreach(var popUp in popUps) {
				if(popUp != null)
					popUp.Hide();
            }
		}
	}
}
