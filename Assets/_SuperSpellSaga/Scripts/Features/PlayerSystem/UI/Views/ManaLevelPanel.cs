/*
 * Shows the given icon and socket sprites, or hides both images when the icon is null. The
 * socket's visibility follows the icon, not its own sprite.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views {
	public class ManaLevelPanel : MonoBehaviour {
		[SerializeField] private Image levelIcon;
		[SerializeField] private Image iconSocket;

		public void SetLevel(ObscuredInt newLevel, Sprite icon, Sprite socket) {
			if (icon != null) {
				levelIcon.enabled = true;
				levelIcon.sprite = icon;
				iconSocket.enabled = true;
				iconSocket.sprite = socket;
			} else {
				iconSocket.enabled = false;
				levelIcon.enabled = false;
			}
		}
	}
}
