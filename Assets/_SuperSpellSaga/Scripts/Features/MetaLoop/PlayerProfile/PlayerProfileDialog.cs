/*
 * Hosts tabbed player-profile panels, one instantiated per prefab at init. Each panel receives the
 * profile taken from the dialog context, or built from the local user when there is none. The
 * player's online status is set while the dialog is open and reset on close, and the header text
 * follows the selected tab's type. SerializeState stores the focused tab and each panel's state by
 * index, so RecoverState can restore them through a new context.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile
{
	using _SuperSpellSaga.Scripts.Features.Chat.Enums;
	using _SuperSpellSaga.Scripts.Features.Chat.Signals;
	using _SuperSpellSaga.Scripts.Features.Localization.Extensions;
	using _SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
	using _SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
	using _SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
	using _SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
	using _SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
	using _SuperSpellSaga.Scripts.UISystem.TabViews;
	using _SuperSpellSaga.Scripts.UISystem.View.impl;
	using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
	using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
	using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
	using GameUtilities.Communication.Registries.impl;
	using System.Collections.Generic;
	using TMPro;
	using UnityEngine;
	using UnityEngine.Events;

	public class PlayerProfileDialog : ADialog, INotifyableDialog
	{
		/// <summary>
		/// Exposes the container that panels can use for overlays.
		/// </summary>
		public Transform OverlayContainer => this.overlayContainer;

		[SerializeField]
		private List<ProfileTabPanel> tabPrefabs;

		[SerializeField]
		private TabView tabView;

		[SerializeField]
		private TabBar tabBar;

		[SerializeField]
		private TMP_Text headerText;

		[SerializeField]
		private Transform overlayContainer;

		private TabBarController tabController;

		private PublicPlayerProfile profile;

		private List<ProfileTabPanel> profileTabPanels;

		/// <summary>
		///     Notifications are always allowed
		/// </summary>
		public bool NotificationAllowed(ENotificationType type) => true;

		// Lifecycle methods

		protected override void InitializeView()
		{
			base.InitializeView();
			CurrencyBar = new CurrencyBarContext();

			// Init tab views
			this.tabController = new TabBarController(this.tabView, this.tabBar);
			// Panels keep prefab order, so a panel's list index is the key used for its serialized
			// state.
			profileTabPanels = new List<ProfileTabPanel>(this.tabPrefabs.Count);
			foreach(ProfileTabPanel prefab in this.tabPrefabs)
			{
				ProfileTabPanel panel = Instantiate(prefab);
				panel.SetDialog(this);
				profileTabPanels.Add(panel);
				this.tabController.AddTab(panel);
			}

			// Preselect the first tab
			OnTabSelected(this.tabView.GetTabAtIndex(0));
		}

		protected override void OnOpen()
		{
			base.OnOpen();
			this.tabBar.OnTabSelected.AddListener(OnTabSelected);
			// The local player is reported with an empty target name, anyone else by the profile's
			// score name.
			string targetName = !profile.Score.IsLocalPlayer ? profile.Score.Name.Value : string.Empty;
			GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(EPlayerStatus.PLAYER_PROFILE, targetName);
		}

		protected override void OnBecomeBackground()
		{
			base.OnBecomeBackground();
			this.tabView.SetFocus(false);
		}

		protected override void OnBecomeForeground()
		{
			base.OnBecomeForeground();
			this.tabView.SetFocus(true);
			// Panels are refreshed on returning to the foreground so changes made in dialogs
			// opened on top are shown.
			UpdateUI();
		}

		protected override void OnClose()
		{
			base.OnClose();
			this.tabBar.OnTabSelected.RemoveListener(OnTabSelected);
			// Closing resets the status to the menu with no target.
			GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(EPlayerStatus.MENU, null);
		}

		protected override void OnContextChanged()
		{
			base.OnContextChanged();

			// With no context, a profile for the local player is built from the user, the score
			// and the clan service's clan info.
			var context = this.GetContext<PlayerProfileDialogContext>();
			if(context != null)
			{
				this.profile = context.Profile;
			}
			else
			{
				User user = GlobalContext.GetModel<IGameState>().User;
				PlayerClanInfo clanInfo = GlobalContext.GetService<ClanService>().GetPlayerClanInfo();
				this.profile = new PublicPlayerProfile(user.PublicProfile, user.Score, clanInfo);
			}

			foreach(ProfileTabPanel panel in this.profileTabPanels)
			{
				panel.SetData(this.profile);
			}

			if(context != null)
			{
				// The tab enum value is used directly as the tab index, so the enum order must
				// match the prefab order.
				this.tabController.SetFocusedTab((int)context.Tab);
				// Recover tab states
				foreach(KeyValuePair<int, object> pair in context.SerializedTabStates)
				{
					// Each key must be a valid index into the panel list; keys come from
					// SerializeState.
					this.profileTabPanels[pair.Key].RecoverState(pair.Value);
				}
			}
		}

		public override object SerializeState()
		{
			var state = new PlayerProfileDialogContext(this.profile)
			{
				Tab = (EPlayerProfileTabs)this.tabView.FocusedTabIndex,
			};

			// Only panels that return a non-null state are stored; the others get nothing to
			// recover.
			for(int i = 0; i < this.profileTabPanels.Count; i++)
			{
				object serializedTabState = this.profileTabPanels[i].SerializeState();
				if(serializedTabState != null)
				{
					state.SerializedTabStates.Add(i, serializedTabState);
				}
			}
			return state;
		}

		public override void RecoverState(object serializedState)
		{
			// Expects the object returned by SerializeState; a state of another type fails the
			// cast.
			SetContext((PlayerProfileDialogContext)serializedState);
		}

		private void UpdateUI()
		{
			foreach(ProfileTabPanel panel in this.profileTabPanels)
			{
				panel.UpdateUI();
			}
		}

		/// <summary>
		/// Tab types not listed here leave the header text unchanged.
		/// </summary>
		private void OnTabSelected(TabPanel tab)
		{
			if(tab is PlayerProfileTabPanel)
			{
				this.headerText.SetLocalizedText("label_player_profile_header");
			}
			else if(tab is ReplayTabPanel)
			{
				this.headerText.SetLocalizedText("label_header_replays");
			}
			else if(tab is AchievementsTabPanel)
			{
				this.headerText.SetLocalizedText("label_achievements_playerProfile");
			}
		}
	}
}
