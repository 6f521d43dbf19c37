/*
 * Fills one quest reward intro slot with a hero: SetHero spawns a non-animated copy of the active
 * skin's UI prefab into the anchor, and Show and Hide toggle the slot's GameObject.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros {
	public class QuestRewardIntroHeroSlot : MonoBehaviour {
		[SerializeField]
		private HeroAnchor heroAnchor;

		public void SetHero(Hero hero) {
			// Every call spawns a new instance of the prefab.
			var heroView = Instantiate(hero.ActiveSkin.LoadUiPrefab());
			heroView.SetAnimated(false);
			heroAnchor.SetHero(heroView);
		}

		public void Hide() {
			gameObject.SetActive(false);
		}

		public void Show() {
			gameObject.SetActive(true);
		}
	}
}
