/*
 * Shows the child tooltips and pauses the match while a press is held on this object.
 * UserActionTooltip starts the sequence. Pointer down and pointer up only toggle touchActive,
 * which the coroutine polls each frame.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views {
	public class IngameUITooltipController : MonoBehaviour, 
	                                          IPointerDownHandler, IPointerUpHandler
	{

		[SerializeField] private GameObject tooltipClosePanel;

		private TooltipComponent[] tooltips;
		
		private bool touchActive;

		private void Awake() {
			CollectTooltips();
			// Tooltips are collected once in Awake, so tooltips added later are not toggled.
			SetVisibility(false);
		}

		private void CollectTooltips() {
			tooltips = transform.GetComponentsInChildren<TooltipComponent>();
		}

		public void SetVisibility(bool isVisible) {
			foreach (var tooltip in tooltips)
				tooltip.gameObject.SetActive(isVisible);
			
			tooltipClosePanel.SetActive(isVisible);
		}

		public void UserActionTooltip() {
			StartCoroutine(RunTooltip());
		}
		
		/// <summary>
		/// The delay lets a short tap pass. If the finger is up after 0.125 seconds, nothing is
		/// shown and no pause is requested.
		/// </summary>
		private IEnumerator RunTooltip(float delay = 0.125f) {
			
			// Wait for delay.
			if (delay > 0) {
				yield return new WaitForSeconds(delay);
		
				// Stop early if finger was released before delay.
				if (!touchActive) {
					yield break;
				}
			}
			SetVisibility(true);
			
			// Wait for touch input release.
			object pauseAnchor = new object();
			GlobalContext.GetSignal<RequestMatchPauseSignal>().Dispatch(true, pauseAnchor);
			
			while (touchActive) {
				yield return null;
			}
			
			// Finger was released.
			SetVisibility(false);
			GlobalContext.GetSignal<RequestMatchPauseSignal>().Dispatch(false, pauseAnchor);
		}
		
		void IPointerDownHandler.OnPointerDown(PointerEventData eventData) {
			touchActive = true;
		}
		
		void IPointerUpHandler.OnPointerUp(PointerEventData eventData) {
			touchActive = false;
		}
	}
}
