/*
 * Previews how full the player's level bar would be if the spell chain being built were locked in.
 * It adds the mana that chain would earn to the player's current XP. Select and deselect changes
 * to the chain refresh the preview. A successful lock-in, a failed lock-in or an XP gain while no
 * chain is being built clears it. The animator glows when the preview reaches a full level.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
  public class ManaLevelPreviewBar : MonoBehaviour, IPlayerView
  {
    [SerializeField]
    private UnityUtilities.UI.impl.ProgressBar previewProgressBar;

    [SerializeField]
    private Animator animator;

    private SuperSpellPlayer player;

    public void SetPlayer(SuperSpellPlayer player)
    {
      this.player = player;
    }

    private void Start()
    {
      // Starts cleared, with no glow and empty progress, until the player selects something.
      this.HidePreview();
      GlobalContext.GetSignal<PlayerReceivedXpSignal>().AddListener(new Action<PlayerXpVO>(this.OnPlayerReceivedXp));
      GlobalContext.GetSignal<SpellChainUpdatedSignal>().AddListener(new Action<ISpellChain, MatchInputSystem.Helpers.EActionTypes>(this.OnSpellChainUpdated));
      GlobalContext.GetSignal<SpellChainLockedInSignal>().AddListener(new Action<ISpellChain>(this.OnSpellChainLockedIn));
      GlobalContext.GetSignal<SpellChainLockInFailedSignal>().AddListener(new Action<ISpellChain>(this.OnSpellChaiLockInFailed));
    }

    protected void OnDestroy()
    {
      // A new delegate over the same instance method is equal to the one added in Start under C#
      // delegate equality.
      GlobalContext.GetSignal<PlayerReceivedXpSignal>().RemoveListener(new Action<PlayerXpVO>(this.OnPlayerReceivedXp));
      GlobalContext.GetSignal<SpellChainUpdatedSignal>().RemoveListener(new Action<ISpellChain, MatchInputSystem.Helpers.EActionTypes>(this.OnSpellChainUpdated));
      GlobalContext.GetSignal<SpellChainLockedInSignal>().RemoveListener(new Action<ISpellChain>(this.OnSpellChainLockedIn));
      GlobalContext.GetSignal<SpellChainLockInFailedSignal>().RemoveListener(new Action<ISpellChain>(this.OnSpellChaiLockInFailed));
    }

    private void OnSpellChainLockedIn(ISpellChain spellChain)
    {
      // Both lock-in outcomes clear the preview: success via this signal, failure via the next
      // handler.
      if (spellChain.Owner == this.player)
        this.HidePreview();
    }

    private void OnSpellChaiLockInFailed(ISpellChain spellChain)
    {
      if (spellChain.Owner == this.player)
        this.HidePreview();
    }

    private void OnPlayerReceivedXp(PlayerXpVO vo)
    {
      if (!vo.Player.Equals(this.player))
        return;

      var inputState = GlobalContext.GetModel<IMatchPlayerInputModel>().GetPlayerInputState(vo.Player);

      // XP that arrives mid-build changes the baseline, so the preview is recomputed; otherwise
      // nothing is pending to preview.
      if (inputState.IsBuildingSpell)
        this.UpdateProgress(inputState.CurrentSpellChain);
      else
        this.HidePreview();
    }

    private void OnSpellChainUpdated(ISpellChain spellChain, MatchInputSystem.Helpers.EActionTypes actionType)
    {
      // A player at max level gets no preview, and chains of other players are ignored.
      if (spellChain.Owner.HasMaxLevel || !spellChain.Owner.Equals(this.player))
        return;

      if (actionType == MatchInputSystem.Helpers.EActionTypes.Select || actionType == MatchInputSystem.Helpers.EActionTypes.Deselect)
        this.UpdateProgress(spellChain);
      else if (actionType == MatchInputSystem.Helpers.EActionTypes.LockIn)
      {
        // A valid lock-in is left for SpellChainLockedInSignal to clear; only an invalid one is
        // cleared here.
        if (!GlobalContext.GetService<MatchInputService>().IsSpellChainValid(spellChain, true))
          this.HidePreview();
      }
    }

    /// <summary>
    /// Example: XP 6, chain mana 3 and 9 required give 9 / 9 = 1, so the bar is full and glows. XP
    /// 2, mana 3 and 10 required give 0.5. Clamp01 caps anything over a level at 1.
    /// </summary>
    private void UpdateProgress(ISpellChain spellChain)
    {
      int requiredXp = this.player.GetTotalRequiredXpForNextLevel();
      int earnedXp = (int)GlobalContext.GetService<MatchManaService>().GetEarnedMana(spellChain);
      float progress = Mathf.Clamp01((float)( ( int )this.player.XP + earnedXp ) / requiredXp);

      this.animator.SetBool("IsGlowing", progress == 1f);
      this.previewProgressBar.SetProgress(progress);
    }

    private void HidePreview()
    {
      this.animator.SetBool("IsGlowing", false);
      this.previewProgressBar.SetProgress(0f);
    }
  }
}
