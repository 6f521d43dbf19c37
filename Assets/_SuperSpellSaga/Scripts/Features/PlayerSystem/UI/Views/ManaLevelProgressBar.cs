/*
 * Shows the player's progress toward the next level as an animated bar, split into one slice per
 * XP point the current level requires. SetPlayer subscribes to XP and level-up signals for that
 * player, builds the slices and sets the initial progress. Each level-up rebuilds the slices,
 * because the required XP can change per level.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Extensions;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
  public class ManaLevelProgressBar : MonoBehaviour, IPlayerView
  {
    [SerializeField]
    private AnimatedProgressBarComponent progressBar;
    
    [SerializeField]
    private Transform slicePrefab;

    [SerializeField]
    private Transform sliceContainer;

    private SuperSpellPlayer player;

    /// <summary>
    /// Listeners are added only in SetPlayer with a non-null player; removal is tied to the
    /// object's lifetime.
    /// </summary>
    protected void OnDestroy()
    {
      GlobalContext.GetSignal<PlayerLeveledUpSignal>().RemoveListener(new Action<PlayerLevelUpVO>(this.OnLevelUp));
      GlobalContext.GetSignal<PlayerReceivedXpSignal>().RemoveListener(new Action<PlayerXpVO>(this.OnXPEarned));
    }

    public void SetPlayer(SuperSpellPlayer player)
    {
      this.player = player;

      if (player != null)
      {
        GlobalContext.GetSignal<PlayerLeveledUpSignal>().AddListener(new Action<PlayerLevelUpVO>(this.OnLevelUp));
        GlobalContext.GetSignal<PlayerReceivedXpSignal>().AddListener(new Action<PlayerXpVO>(this.OnXPEarned));
        this.CreateSlices();
        this.UpdateUI();
      }
    }

    private void CreateSlices()
    {
      // Old slices are removed first so a rebuild never stacks them; for example, 5 required XP
      // yields exactly 5 slices.
      this.sliceContainer.DestroyChildren();
      ObscuredInt sliceCount = GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.LevelingConfig.GetRequiredLevelUpXp(this.player.Level);

      for (int i = 0; i < sliceCount; ++i)
        UnityEngine.Object.Instantiate(this.slicePrefab, this.sliceContainer, false);
    }

    private void UpdateUI()
    {
      // The level service supplies the fraction, and the animated bar moves toward it.
      float progress = GlobalContext.GetService<PlayerLevelService>().GetProgressOfNextLevel(this.player);
      this.progressBar.SetProgress(progress);
    }

    private void OnXPEarned(PlayerXpVO vo)
    {
      if (vo.Player != this.player)
        return;

      this.UpdateUI();
    }

    private void OnLevelUp(PlayerLevelUpVO vo)
    {
      if (vo.Player != this.player)
        return;

      this.CreateSlices();
      this.UpdateUI();
      // At max level the bar is snapped to full without animating.
      if (GlobalContext.GetService<PlayerLevelService>().HasPlayerMaxLevel(vo.Player))
      {
        this.progressBar.SetProgressImmediately(1f);
      }
    }
  }
}
