/*
 * Connects MapTabPanel to the game state. Registration creates a shared profile update notifier,
 * the reward animation controller and the map and world interaction controllers, then hooks user,
 * map slot and hero signals; unregistration clears and disposes the same objects. Hero visuals
 * refresh on active hero changes, hero updates, profile updates and whenever the tab becomes
 * visible, but are skipped while the tab is hidden. The skin prefab is rebuilt only when the
 * active skin id changes.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Controllers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Controllers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WinCountReward;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using GameUtilities.Communication.Registries;
using UnityEngine;
using GameServices = GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs
{
	public class MapTabPanelController : AWidgetController<MapTabPanel>
	{
		[SerializeField]
		private MapSnapshotTransitionController transitionController;
		[SerializeField]
		private MapTabVisualsController visualsController;
		[SerializeField]
		private AAudioProvider worldClickAudio;

		/// <summary>
		/// Shared by the animation controller and the world interaction controller, forced to
		/// update on map slot changes, and disposed on unregister.
		/// </summary>
		private PlayerProfileUpdateNotifier updateNotifier;
	    private MapTabRewardAnimationController animationController;
		
		protected override void RegisterAtWidget(MapTabPanel widget)
		{
			base.RegisterAtWidget(widget);
			updateNotifier = new PlayerProfileUpdateNotifier();
			GameServices.GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(OnPlayerProfileUpdated);
			GameServices.GlobalContext.GetSignal<MapSlotUpdatedSignal>().AddListener(OnMapSlotUpdated);
			
			animationController = new MapTabRewardAnimationController(widget, transitionController, visualsController, updateNotifier, this);

			widget.Initialize();
			widget.SetInteractionController(new MapTabInteractionController(widget.WorldWidget, widget.AreaBossWidget));
			widget.WorldWidget.InputController.SetAdapter(new AreaWorldInteractionController(updateNotifier, this, widget)
			{
				ClickAudioProvider = worldClickAudio
			});

			// Called directly once so the hero shows without waiting for a change signal; it does
			// nothing if the panel is not yet visible.
			OnActiveHeroChanged();
			GameServices.GlobalContext.GetSignal<ActiveHeroChangedSignal>().AddListener(OnActiveHeroChanged);
			GameServices.GlobalContext.GetSignal<HeroUpdatedSignal>().AddListener(OnHeroUpdated);
            

			Widget.WinCountWidget.SetController(new WinCountRewardWidgetController());
			Widget.WinCountWidget.SetRequiredPointCount(5);

			// Catches hero changes that arrived while the tab was hidden and were skipped by
			// UpdateHeroVisuals.
			Widget.TabEvents.OnBecomeVisibleEvent.AddListener(UpdateHeroVisuals);
		}

		protected override void UnregisterFromWidget(MapTabPanel widget)
		{
			base.UnregisterFromWidget(widget);
			widget.SetInteractionController(null);
			GameServices.GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnPlayerProfileUpdated);
			GameServices.GlobalContext.GetSignal<MapSlotUpdatedSignal>().RemoveListener(OnMapSlotUpdated);
			GameServices.GlobalContext.GetSignal<ActiveHeroChangedSignal>().RemoveListener(OnActiveHeroChanged);
			GameServices.GlobalContext.GetSignal<HeroUpdatedSignal>().RemoveListener(OnHeroUpdated);

			widget.WinCountWidget.SetController(null);
            
			// Disposed before the notifier it was given at construction.
			animationController.Dispose();
			updateNotifier.Dispose();

			widget.TabEvents.OnBecomeVisibleEvent.RemoveListener(UpdateHeroVisuals);
		}

		private void OnMapSlotUpdated(MapSlot mapSlot)
		{
			updateNotifier.ForceUpdate();
		}

		private void OnPlayerProfileUpdated(User profile)
		{
			OnActiveHeroChanged();
			Widget.UpdateAchievementsBadge();
		}
		
		private void OnActiveHeroChanged()
		{
			UpdateHeroVisuals();
		}

		private void OnHeroUpdated(Features.Characters.Models.Hero hero)
		{
			UpdateHeroVisuals();
		}

		/// <summary>
		/// Passes updateVisuals as true only when the skin id differs from the last one seen.
		/// Example: the stored id starts at -1, so the first visible call rebuilds the skin unless
		/// a skin id is -1; a later call with the same skin passes false and refreshes only level,
		/// keys and rank.
		/// </summary>
		private void UpdateHeroVisuals()
		{
			if(!Widget.IsVisible)
			{
				return;
			}

	        Features.Characters.Models.Hero hero = GameServices.GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero;
			
			Widget.SetCharacter(hero, currentHeroSkinId != hero.ActiveSkin.Id);
			currentHeroSkinId = hero.ActiveSkin.Id; 
		}
		
		/// <summary>
		/// Set after each visible refresh and compared in UpdateHeroVisuals to decide whether the
		/// skin prefab is rebuilt.
		/// </summary>
		private int currentHeroSkinId = -1;
	}
}
