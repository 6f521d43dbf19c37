/*
 * Shows floating numbers for damage and healing applied to the player set through SetPlayer. Each
 * event with a positive amount takes a TextPopUp from a pool filled in Start and places it at a
 * randomly chosen child anchor. It returns the popup to the pool after effectLifeTime in its own
 * coroutine, so several popups can be visible at once.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Game.UI;
using System.Collections;
using System.Collections.Generic;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Pooling;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views {
	public class HitPointFeedbackController : MonoBehaviour, IPlayerView {
		[SerializeField] private TextPopUp popUpPrefab;
		[SerializeField] private int poolSize;
		[SerializeField] private Color positiveColor;
		[SerializeField] private Color negativeColor;
		[SerializeField] private float effectLifeTime = 1f;

		private List<Transform> anchors;
		private int lastUsedAnchorIndex = -1;
		private ComponentPool<TextPopUp> pool;

		private SuperSpellPlayer player;

		private void Start() {
			// Anchors are the direct children present at Start, read before the pool is created
			// with this transform as its Parent.
			anchors = new List<Transform>(transform.childCount);
			for (int i = 0; i < transform.childCount; i++) {
				anchors.Add(transform.GetChild(i));
			}

			pool = new ComponentPool<TextPopUp>(popUpPrefab, poolSize) {
				Parent = transform
			};
			pool.FillPool();

			GlobalContext.GetSignal<PlayerReceivedDamageSignal>().AddListener(OnPlayerReceivedDamage);
			GlobalContext.GetSignal<PlayerReceivedHealSignal>().AddListener(OnPlayerReceivedHeal);
		}

		protected void OnDestroy() {
			pool.Dispose();
			
			GlobalContext.GetSignal<PlayerReceivedDamageSignal>().RemoveListener(OnPlayerReceivedDamage);
			GlobalContext.GetSignal<PlayerReceivedHealSignal>().RemoveListener(OnPlayerReceivedHeal);
		}

		public void SetPlayer(SuperSpellPlayer player) {
			this.player = player;
		}

		private void ShowEffect(int value) {
			// Damage arrives here negated, so the sign picks the colour. A heal of 12 uses
			// positiveColor, and 12 damage, passed as -12, uses negativeColor.
			Color color = value > 0 ? positiveColor : negativeColor;
			StartCoroutine(ShowEffect(new LocalizedNumber(value, true), color));
		}

		private IEnumerator ShowEffect(ILocalizedText text, Color color) {
			TextPopUp instance = pool.Get();
			instance.transform.position = GetNextSpawnPosition();
			instance.SetStatusText(text, color);
			yield return new WaitForSeconds(effectLifeTime);

			pool.Pool(instance);
		}

		private Vector2 GetNextSpawnPosition() {
			// Up to five random picks try to avoid the anchor used last. If all five repeat it,
			// the popup spawns at this transform. With a single anchor, every call after the first
			// falls back this way.
			for (int i = 0; i < 5; i++) {
				int nextIndex = Random.Range(0, anchors.Count);
				if (nextIndex != lastUsedAnchorIndex) {
					lastUsedAnchorIndex = nextIndex;
					return anchors[nextIndex].position;
				}
			}
			return transform.position;
		}

		private void OnPlayerReceivedDamage(DamageResult data) {
			if (data.Target.Equals(player) && data.AppliedDamage > 0) {
				ShowEffect(-data.AppliedDamage);
			}
		}

		private void OnPlayerReceivedHeal(PlayerHealVO data) {
			if (data.Player.Equals(player) && data.ActualPower > 0) {
				ShowEffect(data.ActualPower);
			}
		}
	}
}
