/*
 * Runs the map tab of the main dialog: it forwards its button clicks to a pluggable interaction
 * controller, keeps the collect, achievement and settings badges current from global signals and
 * user model values, and swaps the hero background and button art between standard and endgame
 * areas. InitializeWidget registers every listener and DestroyWidget removes the same set, so the
 * two lists must change together. Map progress enters through SetState and SetCharacter, and the
 * banderole context is rebuilt whenever the area changes.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroSelection;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.AreaBoss;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WinCountReward;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Support;
using Assets._SuperSpellSaga.Scripts.Support.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityUtilities.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.WinCountReward.Signals;
using GameServices = GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs
{
	public class MapTabPanel : MainDialogTabPanel
	{
		[SerializeField]
		private Button playerProfileButton;
		[SerializeField]
		private AchievementButton achievementButton;
		[SerializeField]
		private Button settingsButton;
		[SerializeField]
		private NotificationBadge settingsNotificationBadge;

		[SerializeField]
		private WorldMapButton worldMapButton;
		[SerializeField]
		private QuestCollectButton questCollectButton;

		[SerializeField]
		private HeroAnchor heroAnchor;
		[SerializeField]
		private LocalizedTextComponent nameTxt;
		[SerializeField]
		private ChestKeysWidget keyWidget;
		[SerializeField]
		private HeroRankWidget rankWidget;
		[SerializeField]
		private LocalizedTextComponent levelTxt;

		[SerializeField]
		private AreaWorldWidget worldWidget;
		[SerializeField]
		private AreaBossWidget areaBossWidget;
		[SerializeField]
		private Button characterClickArea;

		[SerializeField]
		private WinCountRewardWidget winCountWidget;

		[SerializeField]
		private EndgameHudReplacement endgameHud;

		/// <summary>
		/// Stays null until SetInteractionController is called; every click handler checks it, so
		/// clicks before it is set or after it is cleared with null do nothing.
		/// </summary>
		private IMapInteractionController interactionController;

		[SerializeField]
		private AAudioProvider fightButtonAudio;

		[SerializeField]
		private AAudioProvider openFightDialogButtonAudio;

		[SerializeField]
		private AudioControllerComponent_Button fightButtonAudioComponent;

		public AreaBossWidget AreaBossWidget
		{
			get
			{
				return areaBossWidget;
			}
		}

		public AreaWorldWidget WorldWidget
		{
			get
			{
				return worldWidget;
			}
		}

		public WinCountRewardWidget WinCountWidget
		{
			get
			{
				return winCountWidget;
			}
		}

		public override EMainDialogTabs TabType
		{
			get { return EMainDialogTabs.Map; }
		}

		public override BanderoleContext Banderole
		{
			get
			{
				return banderole;
			}
		}

		public WorldMapButton WorldMapButton
		{
			get
			{
				return worldMapButton;
			}
		}

		public bool IsInTransition
		{
			get;
			set;
		}

		/// <summary>
		/// Registers signal and model listeners, wires buttons, brings the settings badge up to
		/// date, then picks the HUD art and banderole for the user's current area.
		/// </summary>
		protected override void InitializeWidget()
		{
			base.InitializeWidget();
			worldWidget.Initialize();
			areaBossWidget.gameObject.SetActive(false);
			GameServices.GlobalContext.GetSignal<MapSlotUpdatedSignal>().AddListener(OnMapSlotUpdated);
			GameServices.GlobalContext.GetSignal<WinCountRewardCollectedSignal>().AddListener(OnWinCountRewardCollected);
			GameServices.GlobalContext.GetSignal<Features.LocalPlayer.Signals.UserUpdatedSignal>().AddListener(OnPlayerProfileUpdated);
			GameServices.GlobalContext.GetSignal<SupportRequestUpdateSignal>().AddListener(UpdateSettingsBadge);
			User user = GameServices.GlobalContext.GetModel<IGameState>().User;
            // These subscriptions must stay mirrored by the Unsubscribe calls in DestroyWidget, or
            // the user model keeps calling this panel's handlers after it is destroyed.
            user.WinCountRewardTimePassed.Subscribe(OnWinCountRewardTimeUpdated);
            user.WinCountRewardTimePassed.Subscribe(OnWinCountRewardCountUpdated);

			playerProfileButton.onClick.AddListener(UserActionPlayerProfile);
			achievementButton.AddListener(UserActionAchievements);
			worldMapButton.AddListener(UserActionWorldMap);
			characterClickArea.onClick.AddListener(OnCharacterClicked);
			settingsButton.onClick.AddListener(OnOptionsClicked);
			questCollectButton.AddListener(OnCollectQuestClicked);

			settingsNotificationBadge.SetAnimated(true);
			// Called once here so the badge is right before the first support update signal
			// arrives.
			UpdateSettingsBadge();

			int areaId = GameServices.GlobalContext.GetModel<IGameState>().User.AreaDefinitionId.Value;
			AreaDefinition areaDefinition = GameServices.GlobalContext.GetService<MapProgressService>().GetAreaDefinition(areaId);
		    
			// Endgame status of the current area drives both the HUD art and the timer widget in
			// SetupHud.
			bool isEndgame = areaDefinition.IsEndgame();
			SetupHud(isEndgame);
			UpdateAreaNameBanderole(areaDefinition);
		}

		/// <summary>
		/// Shows the badge only for a positive update count; zero or a negative count hides it.
		/// </summary>
		private void UpdateSettingsBadge()
		{
			int updateCount = GameServices.GlobalContext.GetService<SupportService>().GetUpdateCount();
			settingsNotificationBadge.SetVisible(updateCount > 0);
		}

		protected override void DestroyWidget()
		{
			base.DestroyWidget();
			GameServices.GlobalContext.GetSignal<MapSlotUpdatedSignal>().RemoveListener(OnMapSlotUpdated);
			GameServices.GlobalContext.GetSignal<WinCountRewardCollectedSignal>().RemoveListener(OnWinCountRewardCollected);
			GameServices.GlobalContext.GetSignal<Features.LocalPlayer.Signals.UserUpdatedSignal>().RemoveListener(OnPlayerProfileUpdated);
			GameServices.GlobalContext.GetSignal<SupportRequestUpdateSignal>().RemoveListener(UpdateSettingsBadge);
			User user = GameServices.GlobalContext.GetModel<IGameState>().User;
            user.WinCountRewardTimePassed.Unsubscribe((OnWinCountRewardTimeUpdated));
            user.WinCountRewardTimePassed.Unsubscribe(OnWinCountRewardCountUpdated);
		}

		public void SetInteractionController(IMapInteractionController interactionController)
		{
			this.interactionController = interactionController;
		}

		private void OnPlayerProfileUpdated(User profile)
		{
			UpdateBadge();
		}

		protected override void SetupTabBarButton(TabBarButton button)
		{
			base.SetupTabBarButton(button);
			UpdateBadge();
		}

		/// <summary>
		/// Sums everything the player can collect right now: one for a collectable win count
		/// reward, one per map slot whose active reward has finished, and the number of collectable
		/// achievements. Example: a collectable win count reward, two finished chests of which one
		/// is an ad chest while the user is in the first area, and 3 achievements gives 1 + 1 + 3 =
		/// 5. A total of zero hides the badge instead of showing 0.
		/// </summary>
		private void UpdateBadge()
		{
			int count = 0;
			User user = GameServices.GlobalContext.GetModel<IGameState>().User;
            if (WinCountRewardHelper.GetState(user.WinCountRewardTimePassed.Value, user.WinCountRewardVictoryCount.Value) == 
                EWinCountRewardStates.Collectable)
			{
				count += 1;
			}

			foreach (MapSlot mapSlot in user.MapSlots)
			{
                if (mapSlot.HasActiveMapReward() && mapSlot.ActiveMapReward.GetState() == MapReward.ERewardStates.Finished)
				{
					// ad reward chests cannot be claimed in the first area.
					bool isAdLocked = mapSlot.ActiveMapReward.RewardDefinition.ConditionType == EConditionType.AD_REWARD_CHEST &&
						user.AreaDefinitionId.Value == (int)GameServices.GlobalContext.GetModel<GameDatabaseModel>().Database.FirstArea.Id;
					if (!isAdLocked)
					{
						count += 1;
					}
				}
			}

			count += user.PublicProfile.GetCollectableAchievementCount();
            
            // The hard cast throws InvalidCastException if the tab bar button is not a
            // BadgeTabBarButton.
            NotificationBadge chestBadge = ((BadgeTabBarButton)TabBarButton).BadgeController.CollectBadge;
			if (count > 0)
			{
				chestBadge.SetText(new LocalizedNumber(count));
				chestBadge.SetVisible(true);
			}
			else
			{
				chestBadge.SetVisible(false);
			}

            UpdateAchievementsBadge();
        }

		/// <summary>
		/// The map is turned on before the base call and off only after it, so anything the base
		/// call triggers runs while the map is still shown.
		/// </summary>
		protected override void OnBecomeVisible()
		{
			worldWidget.SetMapVisible(true);
			base.OnBecomeVisible();
		}

		protected override void OnBecomeInvisible()
		{
			base.OnBecomeInvisible();
			worldWidget.SetMapVisible(false);
		}

		public void UpdateAchievementsBadge()
		{
			PublicProfile publicProfile = GameServices.GlobalContext.GetModel<IGameState>().User.PublicProfile;
			achievementButton.SetNotification(publicProfile.GetCollectableAchievementCount());
		}

		/// <summary>
		/// Toggles input for the whole panel at once through its CanvasGroup rather than button by
		/// button.
		/// </summary>
		public void SetInteractable(bool isInteractable)
		{
			this.RequireComponent<CanvasGroup>().interactable = isInteractable;
		}

		/// <summary>
		/// A count of zero or less hides the button and leaves its last shown count unchanged.
		/// </summary>
		public void SetCollectableQuestCount(int count)
		{
			if (count > 0)
			{
				questCollectButton.SetCount(count);
				questCollectButton.SetVisible(true);
			}
			else
			{
				questCollectButton.SetVisible(false);
			}
		}

		/// <summary>
		/// A null hero is ignored. Level, keys and rank are refreshed on every call, while the
		/// costly part (instantiating the skin prefab, setting the name, updating the hero on the
		/// current stage widget) runs only when updateVisuals is true.
		/// </summary>
		public void SetCharacter(Features.Characters.Models.Hero hero, bool updateVisuals)
		{
			if (hero == null)
			{
				return;
			}

			levelTxt.SetText(new LocalizedText(levelTxt.Key, hero.Level));
			keyWidget.SetAmount((int)hero.Keys);
		    
			rankWidget.SetRankingValue(hero.Rank);
			if (updateVisuals)
			{
				UISpineCharacter characterAsset = Instantiate(hero.ActiveSkin.LoadUiPrefab());
		        
				heroAnchor.SetHero(characterAsset);
				nameTxt.SetText(new LocalizedText(hero.Definition.Details.CharacterName));

				// The stage id, not the area id, keys the stage lookup below despite the variable
				// name.
				int areaId = GameServices.GlobalContext.GetModel<IGameState>().User.StageDefinitionId.Value;
				ReferenceAccessor<MapStageWidget> access = WorldWidget.WorldLookUp.GetStage(areaId).WidgetAccessor;
				// GetAccess and ReleaseAccess are paired with this panel as the holder; any early
				// exit added between them would leave the access held.
				MapStageWidget worldMapWidget = access.GetAccess(this);
				worldMapWidget.UpdateHero(hero);
				access.ReleaseAccess(this);
			}
		}

		/// <summary>
		/// Each user action below only forwards to the interaction controller when one is set.
		/// </summary>
		public void UserActionPlay()
		{
			if (interactionController != null)
			{
				interactionController.OnPlayClicked();
			}
		}

		private void UserActionPlayerProfile()
		{
			if (interactionController != null)
			{
				interactionController.OnPlayerProfileClicked();
			}
		}

		private void UserActionAchievements()
		{
			if (interactionController != null)
			{
				interactionController.OnAchievementsClicked();
			}
		}

		private void UserActionWorldMap()
		{
			if (interactionController != null)
			{
				interactionController.OnWorldMapClicked();
			}
		}

		private void OnCharacterClicked()
		{
			if (interactionController != null)
			{
				interactionController.OnHeroClicked();
			}
		}

		private void OnOptionsClicked()
		{
			if (interactionController != null)
			{
				interactionController.OnOptionsClicked();
			}
		}

		private void OnCollectQuestClicked()
		{
			if (interactionController != null)
			{
				interactionController.OnQuestCollectButtonClicked();
			}
		}

		/// <summary>
		/// Rebuilds the banderole context without dispatching it, unlike UpdateAreaNameBanderole.
		/// The fight button sound follows boss readiness: when the user is ready for the area boss
		/// fight the open-dialog sound plays, otherwise the plain fight sound.
		/// </summary>
		public void SetState(AreaWorldState state)
		{
			AreaDefinition areaDefinition = GameServices.GlobalContext.GetService<MapProgressService>().GetAreaDefinition(state.AreaId);
			banderole = new BanderoleContext(areaDefinition);
			worldWidget.SetState(state);
			
			if (!GameServices.GlobalContext.GetModel<IGameState>().User.IsReadyForAreaBossFight())
			{
				fightButtonAudioComponent.AudioProviderAny = fightButtonAudio;
			}
			else
			{
				fightButtonAudioComponent.AudioProviderAny = openFightDialogButtonAudio;
			}
		}

		/// <summary>
		/// Rebuilds the context and dispatches it at once, so the banderole is shown immediately.
		/// </summary>
		public void UpdateAreaNameBanderole(AreaDefinition areaDefinition)
		{
			banderole = new BanderoleContext(areaDefinition);
			GameServices.GlobalContext.GetSignal<ShowBanderoleSignal>().Dispatch(banderole); 
		}

		private void OnMapSlotUpdated(MapSlot mapSlot)
		{
			UpdateBadge();
		}

		private void OnWinCountRewardCountUpdated(int oldValue, int newValue)
		{
			UpdateBadge();
		}

		/// <summary>
		/// Refreshes the badge only when the value reaches zero or below, e.g. 3 to 0 refreshes, 5
		/// to 4 does not.
		/// </summary>
		private void OnWinCountRewardTimeUpdated(int oldValue, int newValue)
		{
			if (newValue <= 0)
			{
                UpdateBadge();
            }
		}

		private void OnWinCountRewardCollected(Reward reward)
		{
			UpdateBadge();
		}

		public void SetScrollable(bool isScrollable)
		{
			worldWidget.Scroller.SetScrollable(isScrollable);
		}

		/// <summary>
		/// Any missing HUD reference logs an error and returns before anything is changed. The
		/// background path is lowercased before Resources.Load, and old children are destroyed only
		/// after a successful load, so a failed load keeps the previous background. The button art
		/// is replaced only in endgame mode; the standard mode leaves the button container
		/// untouched.
		/// </summary>
		public void SetupHud(bool isEndgame)
		{
			if (endgameHud == null || endgameHud.EventTimerWidget == null || endgameHud.ButtonContainer == null || endgameHud.HeroBackgroundContainer == null)
			{
				Debug.LogError("EngameHud is not properly set up in MapTabPanel! Map HUD items may be missing.");
				return;
			}
		    
			endgameHud.EventTimerWidget.gameObject.SetActive(isEndgame);

			string backgroundAssetPath = isEndgame ? endgameHud.EndgameBackgroundPath : endgameHud.StandardBackgroundPath;
			GameObject bgAsset = Resources.Load<GameObject>(backgroundAssetPath.ToLower());
			if (bgAsset != null)
			{
				endgameHud.HeroBackgroundContainer.DestroyChildren();
				Instantiate(bgAsset, endgameHud.HeroBackgroundContainer.position, Quaternion.identity, endgameHud.HeroBackgroundContainer);
			}
			else
			{
				Debug.LogError("EndgameHud failed to instantiate hero background from asset at path: " + backgroundAssetPath);
			}

			if (isEndgame)
			{
				GameObject buttonAsset = Resources.Load<GameObject>(endgameHud.EndgameButtonPath.ToLower());
				if (buttonAsset != null)
				{
					endgameHud.ButtonContainer.DestroyChildren();
					Instantiate(buttonAsset, endgameHud.ButtonContainer.position, Quaternion.identity, endgameHud.ButtonContainer);
				}
				else
				{
					Debug.LogError("EndgameHud failed to instantiate button deco from asset at path: " + endgameHud.EndgameButtonPath);
				}
			}
		}
        

		/// <summary>
		/// Inspector-set references and Resources paths for the endgame HUD; SetupHud needs the
		/// three object references set and loads the three paths.
		/// </summary>
		[Serializable]
		private class EndgameHudReplacement
		{
			public GameEventTimerWidget EventTimerWidget;
			public Transform HeroBackgroundContainer;
			public Transform ButtonContainer;

			[AssetPath(typeof(GameObject))]
			public string StandardBackgroundPath;
			[AssetPath(typeof(GameObject))]
			public string EndgameBackgroundPath;

			[AssetPath(typeof(GameObject))]
			public string EndgameButtonPath;
		}
        
		/// <summary>
		/// Receives one call per panel button; MapTabPanel holds at most one implementation at a
		/// time.
		/// </summary>
		public interface IMapInteractionController
		{
			void OnPlayClicked();
			void OnPlayerProfileClicked();
			void OnAchievementsClicked();
			void OnOptionsClicked();
			void OnHeroClicked();
			void OnWorldMapClicked();
            void OnQuestCollectButtonClicked();
		}
	}
}
