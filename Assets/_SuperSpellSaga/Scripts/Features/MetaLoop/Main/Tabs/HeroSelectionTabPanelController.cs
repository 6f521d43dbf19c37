/*
 * Links the hero selection tab's hero list to global game state and dialogs. On registration the
 * controller becomes the list's delegate and subscribes to active-hero and user-update signals. It
 * then fills the list from the current user and scrolls to the active hero. Unregistration clears
 * the delegate and removes both listeners. Callbacks from the list become signal dispatches that
 * open the spell tree or skin dialog, or set the local player's character.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroSelection;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs
{
	public class HeroSelectionTabPanelController : AWidgetController<HeroSelectionTabPanel>, IDialogVisibilityListener, HeroListWidget.IDelegate
	{
		public void OnDialogBecomesVisible()
		{
			// The list is rebuilt each time the dialog becomes visible. Becoming invisible needs
			// no work.
			Widget.HeroList.UpdateList();
		}

		public void OnDialogBecomesInvisible()
		{

		}

		protected override void RegisterAtWidget(HeroSelectionTabPanel widget)
		{
			base.RegisterAtWidget(widget);

			widget.HeroList.Delegate = this;

			GlobalContext.GetSignal<ActiveHeroChangedSignal>().AddListener(OnHeroesUpdated);
			GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(OnUserUpdated);
			// Calling the handler once directly fills the list and team bonus before any signal
			// fires. It runs before the scroll below, so the scroll acts on a filled list.
			OnUserUpdated(GlobalContext.GetModel<IGameState>().User);

			widget.HeroList.ScrollToActiveHero(0);
		}

		protected override void UnregisterFromWidget(HeroSelectionTabPanel widget)
		{
			widget.HeroList.Delegate = null;

			// These must be the same method references added in RegisterAtWidget, or the listeners
			// stay attached.
			GlobalContext.GetSignal<ActiveHeroChangedSignal>().RemoveListener(OnHeroesUpdated);
			GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnUserUpdated);
		}

		private void OnHeroesUpdated()
		{
			Widget.HeroList.UpdateList();
		}

		private void OnUserUpdated(User playerProfile)
		{
			// Heroes are read from the game state's current user, while the team bonus uses the
			// profile passed in.
			var heroes = GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes();
			Widget.HeroList.SetHeroes(heroes);
			Widget.SetTeamBonus(playerProfile.VictoryPointMultiplier.Value);
		}

		void HeroListWidget.IDelegate.OnShowSpellTree(Hero hero)
		{
			var context = new SpellTreeDialogContext(hero);
			GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SpellTreeDialog>(context);
		}

		void HeroListWidget.IDelegate.OnShowSkins(Hero hero)
		{
			var context = new SkinDialogContext(hero);
			GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SkinDialog>(context);
		}

		void HeroListWidget.IDelegate.OnActivateHero(Hero hero)
		{
			// The list does not change here. It refreshes only when an ActiveHeroChangedSignal
			// arrives.
			GlobalContext.GetSignal<SetLocalPlayerCharacterSignal>().Dispatch(hero);
		}
	}
}
