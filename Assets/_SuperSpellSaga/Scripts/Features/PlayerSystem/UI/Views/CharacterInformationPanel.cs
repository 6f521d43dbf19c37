/*
 * Shows a player's name and mana level icon, and drives the panel's animator through the match.
 * SetPlayer must receive a non-null player before any level-up or animator event arrives, because
 * those handlers read it. A level-up for this player loads the new level's sprites into separate
 * images and fires the LevelUp trigger. The ManaLevelPanel is refreshed only when the animator
 * event listener signals, so the old icon stays until then.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Animation.AnimationEvents.Handlers;
using Packages.Syrarel.Runtime.Attributes;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views {
	public class CharacterInformationPanel : MonoBehaviour, IPlayerView {

		[SerializeField] private Animator animator;
		[SerializeField] private AnimationStateEventListener animatorListener;
		[SerializeField] private ManaLevelPanel manaLevelPanel;
		[SerializeField] private Image newLevelIcon, newLevelSocket;
		[SerializeField] private TextMeshProUGUI playerNameTxt, opponentNameTxt;

		/// <summary>
		/// The parameter hashes are computed once, so the animator calls avoid string lookups.
		/// </summary>
		private readonly int IsVisibleBool = Animator.StringToHash("IsVisible");
		private readonly int LevelUpTrigger = Animator.StringToHash("LevelUp");
			
		private SuperSpellPlayer player;

		private void Start() {
			animatorListener.EventSignal.AddListener(OnLevelUpAnimationFinished);
			
			// Match start and finish are registered with AddListenerOnce, unlike the level-up
			// listener, which stays registered until OnDestroy.
			GlobalContext.GetSignal<MatchStartedSignal>().AddListenerOnce(OnMatchStarted);
			GlobalContext.GetSignal<MatchFinishedSignal>().AddListenerOnce(OnMatchFinished);
			GlobalContext.GetSignal<PlayerLeveledUpSignal>().AddListener(OnLevelUp);
		}
		
		protected void OnDestroy() {
			GlobalContext.GetSignal<PlayerLeveledUpSignal>().RemoveListener(OnLevelUp);
			GlobalContext.GetSignal<MatchStartedSignal>().RemoveListener(OnMatchStarted);
			GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinished);
		}

		public void SetPlayer(SuperSpellPlayer player) {
			this.player = player;

			GetLevelIcon(player.Level, out Sprite icon, out Sprite socket);
			manaLevelPanel.SetLevel(player.Level, icon, socket);
			
			// Only one name label is active at a time. The local player's name goes to
			// playerNameTxt, and any other player's name goes to opponentNameTxt.
			if (player.IsLocalPlayer) {
				playerNameTxt.SetLocalizedText(new FixedLocalizedText(player.PlayerProfile.PlayerName));
				playerNameTxt.gameObject.SetActive(true);
				opponentNameTxt.gameObject.SetActive(false);
			} else {
				opponentNameTxt.SetLocalizedText(new FixedLocalizedText(player.PlayerProfile.PlayerName));
				opponentNameTxt.gameObject.SetActive(true);
				playerNameTxt.gameObject.SetActive(false);
			}
		}

		public void OverrideAnimator(RuntimeAnimatorController controller) {
			animator.runtimeAnimatorController = controller;
		}

		/// <summary>
		/// Looks up the spell category for the level in SpellDatabaseService. When there is none,
		/// both sprites come out null, which makes ManaLevelPanel hide its icon and socket.
		/// </summary>
		private void GetLevelIcon(ObscuredInt level, out Sprite icon, out Sprite socket) {
			SpellCategoryDefinition category = GlobalContext.GetService<SpellDatabaseService>().GetSpellCategory(level);
			if (category != null) {
				icon = category.CardIcon;
				socket = category.UiRaritySocket;
			} else {
				icon = null;
				socket = null;
			}
		}

		private void OnLevelUp(PlayerLevelUpVO vo) {
			if (vo.Player == player) {
				// This step uses vo.NewLevel, but OnLevelUpAnimationFinished later reads
				// player.Level, so the panel ends on the level the player has at that moment.
				GetLevelIcon(vo.NewLevel, out Sprite icon, out Sprite socket);
				newLevelIcon.sprite = icon;
				newLevelSocket.sprite = socket;
				animator.SetTrigger(LevelUpTrigger);
			}
		}

		private void OnMatchStarted() {
			animator.SetBool(IsVisibleBool, true);
		}

		private void OnMatchFinished(MatchResultVO matchResultVo) {
			// The winner's panel stays visible, and every other panel is hidden.
			if (matchResultVo.Winner != player)
				animator.SetBool(IsVisibleBool, false);
		}

		/// <summary>
		/// Runs when the listener registered in Start signals, after OnLevelUp has set the
		/// new-level images and the trigger.
		/// </summary>
		private void OnLevelUpAnimationFinished() {
			GetLevelIcon(player.Level, out Sprite icon, out Sprite socket);
			manaLevelPanel.SetLevel(player.Level, icon, socket);
		}
	}
}
