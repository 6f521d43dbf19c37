/*
 * Passes one player to every IPlayerView on this object or its children, inactive ones included,
 * and exposes two anchor transforms for emotes and numbers.
 */
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views {
	public class CharacterIngameUIProjector : MonoBehaviour {
		[SerializeField] private RectTransform emoteAnchor;
		[SerializeField] private RectTransform numberAnchor;

		public RectTransform EmoteAnchor => emoteAnchor;

		public RectTransform NumberAnchor => numberAnchor;

		public virtual void SetPlayer(SuperSpellPlayer player) {
			
			var views = GetComponentsInChildren<IPlayerView>(true);

			foreach (var view in views) {
				view.SetPlayer(player);
			}
		}
	}
}
