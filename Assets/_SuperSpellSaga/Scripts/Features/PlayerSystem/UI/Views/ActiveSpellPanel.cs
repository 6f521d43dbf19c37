/*
 * Shows the local player's active spell effect: its name, level, icon and value readouts, plus a
 * bar that shrinks as the effect runs out. SetPlayer subscribes to the global active-spell
 * signals, and each handler drops events whose caster is not this panel's player. OnActiveSpellSet
 * stores the spell, fills the texts and icons through UpdateValueInfo, shows the panel and
 * restarts the countdown coroutine. Timeout, cancel and match end only hide it through the
 * animator's IsVisible flag. The cast-update notifier then keeps the optional second value current
 * while the effect lasts.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityUtilities.Extensions;
using Image = UnityEngine.UI.Image;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
  /// <summary>
  /// Clicking the panel opens a details dialog for the stored spell; timeout, cancel and match end
  /// hide the panel without changing activeSpell.
  /// </summary>
  public class ActiveSpellPanel : MonoBehaviour, IPlayerView, IPointerClickHandler
  {
    [SerializeField]
    private LocalizedTextComponent spellNameTxt;

    [SerializeField]
    private Image spellIcon;

    [SerializeField]
    private Image mainInfoIcon;

    [SerializeField]
    private LocalizedTextComponent spellPowerTxt;

    [SerializeField]
    private LocalizedTextComponent spellLevelTxt;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private RectTransform progressBar;

    [SerializeField]
    private RectTransform progressBarContainer;

    [SerializeField]
    private GameObject additionalInfoContainer;

    [SerializeField]
    private Image additionalInfoIcon;

    [SerializeField]
    private LocalizedTextComponent additionalInfoTxt;

    /// <summary>
    /// Raises OnUpdate while started, which refreshes the additional-info text; UpdateValueInfo
    /// starts it and timeout or cancel stops it.
    /// </summary>
    private readonly SpellCastUpdateNotifier castUpdateNotifier = new SpellCastUpdateNotifier();

    private SuperSpellPlayer player;
    private ActiveSpell activeSpell;
    /// <summary>
    /// Provider for the second chain value, set only when that value is shown during the cast, and
    /// read by OnUpdateCastInfo.
    /// </summary>
    private ISpellChainValueProvider additionValueProvider;

    private void Start()
    {
      this.castUpdateNotifier.OnUpdate += this.OnUpdateCastInfo;
      GlobalContext.GetSignal<MatchFinishedSignal>().AddListenerOnce(this.OnMatchFinished);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
      // Before any effect has been set for this player there is nothing to describe, so the click
      // is ignored.
      if (this.activeSpell != null)
      {
        var dialogContext = SpellDetailsDialogContext.CreateFromSpellDefinition(this.activeSpell.SpellData.Spell,
          this.activeSpell.SpellData.SpellLevel);
        GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SpellDetailsDialog>(dialogContext);
      }
    }

    public void SetPlayer(SuperSpellPlayer player)
    {
      this.player = player;

      // With a null player no signals are subscribed, so the panel stays inert; OnDestroy removes
      // these listeners either way.
      if (player != null)
      {
        this.castUpdateNotifier.SetPlayer(this.player);
        GlobalContext.GetSignal<SpellCastModifiedSignal>().AddListener(this.OnSpellCastModified);
        GlobalContext.GetSignal<ActiveSpellEffectSetSignal>().AddListener(this.OnActiveSpellSet);
        GlobalContext.GetSignal<ActiveSpellEffectTimedOutSignal>().AddListener(this.OnActiveSpellTimedOut);
        GlobalContext.GetSignal<ActiveSpellEffectCanceledSignal>().AddListener(this.OnActiveSpellCanceled);
      }
    }

    /// <summary>
    /// Relies on UpdateValueInfo having set both activeSpell and additionValueProvider before the
    /// notifier is started.
    /// </summary>
    private void OnUpdateCastInfo()
    {
      this.additionalInfoTxt.SetText(this.additionValueProvider.GetValue(this.activeSpell.SpellData));
    }

    private void OnMatchFinished(MatchResultVO result)
    {
      this.SetVisibility(false);
    }

    private void OnActiveSpellCanceled(ActiveSpell activeSpell)
    {
      // The signals are global and each player has its own panel, so events for other casters are
      // filtered by reference.
      if (activeSpell.SpellData.Caster != this.player)
        return;

      this.castUpdateNotifier.Stop();
      // Ends the countdown coroutine so it cannot keep resizing the bar after the break.
      this.StopAllCoroutines();
      this.animator.SetTrigger(AnimatorParameters.BreakTrigger);
      // Update(0) makes the animator process the Break trigger at once without advancing time,
      // before IsVisible is cleared.
      this.animator.Update(0);
      this.SetVisibility(false);
    }

    private void OnActiveSpellTimedOut(ActiveSpell activeSpell)
    {
      if (activeSpell.SpellData.Caster != this.player)
        return;

      this.castUpdateNotifier.Stop();
      this.SetVisibility(false);
    }

    protected void OnDestroy()
    {
      this.castUpdateNotifier.Dispose();
      GlobalContext.GetSignal<SpellCastModifiedSignal>().RemoveListener(this.OnSpellCastModified);
      GlobalContext.GetSignal<ActiveSpellEffectSetSignal>().RemoveListener(this.OnActiveSpellSet);
      GlobalContext.GetSignal<ActiveSpellEffectTimedOutSignal>().RemoveListener(this.OnActiveSpellTimedOut);
      GlobalContext.GetSignal<ActiveSpellEffectCanceledSignal>().RemoveListener(this.OnActiveSpellCanceled);
      GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(this.OnMatchFinished);
    }

    private void OnSpellCastModified(SpellCastVO spellCast)
    {
      // Only a modification to the spell entity currently shown refreshes the readouts; casts of
      // other spells are ignored.
      if (this.activeSpell != null && spellCast.SpellEntity == this.activeSpell.SpellData.SpellEntity)
      {
        this.UpdateValueInfo();
      }
    }

    private void OnActiveSpellSet(ActiveSpell activeSpell)
    {
      if (activeSpell.SpellData.Caster != this.player)
        return;

      this.activeSpell = activeSpell;

      this.animator.SetInteger(AnimatorParameters.SpellCategory, (int)activeSpell.SpellData.Spell.Category.Level);
      this.spellNameTxt.SetText(new LocalizedText(activeSpell.SpellData.Spell.Description.Name));
      this.spellLevelTxt.SetText(new LocalizedText("label_spellLevel_castPanel", activeSpell.SpellData.Card.Level));
      this.spellIcon.sprite = activeSpell.SpellData.Spell.Visuals.Icon;
      this.spellIcon.material = activeSpell.SpellData.Spell.Visuals.IconMaterial;
      this.UpdateValueInfo();

      // Clears a Break trigger left from an earlier cancel so the new effect does not start in the
      // break animation.
      this.animator.ResetTrigger(AnimatorParameters.BreakTrigger);
      this.SetVisibility(true);
      // Stopping first ensures only one countdown coroutine drives the bar when effects replace
      // each other.
      this.StopAllCoroutines();
      this.StartCoroutine(this.PerformCastProgress(activeSpell));
    }

    private void UpdateValueInfo()
    {
      // The first chain value is the main readout and is always shown, so Values needs at least
      // one entry.
      var mainInfo = this.activeSpell.SpellData.Spell.SpellChainInfo.Values[0];
      this.mainInfoIcon.sprite = mainInfo.ValueDefinition.Icon;
      this.spellPowerTxt.SetText(mainInfo.ValueProvider.GetValue(activeSpell.SpellData));

      // A second value appears only when it exists and is flagged ShowDuringCast; otherwise its
      // container is hidden.
      if (this.activeSpell.SpellData.Spell.SpellChainInfo.Values.Count > 1 &&
        this.activeSpell.SpellData.Spell.SpellChainInfo.Values[1].ShowDuringCast)
      {
        var additionalInfo = this.activeSpell.SpellData.Spell.SpellChainInfo.Values[1];
        this.additionalInfoContainer.SetActive(true);
        this.additionalInfoIcon.sprite = additionalInfo.ValueDefinition.Icon;
        this.additionValueProvider = additionalInfo.ValueProvider;
        // Fills the text once right away, then the started notifier keeps it updated.
        this.OnUpdateCastInfo();
        this.castUpdateNotifier.Start();
      }
      else
      {
        this.additionalInfoContainer.SetActive(false);
      }
    }

    private void SetVisibility(bool isVisible)
    {
      this.animator.SetBool("IsVisible", isVisible);
    }

    /// <summary>
    /// The bar width is (1 - progress) times the container width, clamped to that width, so it runs
    /// from full to empty. Progress is the elapsed ticks since activation plus the fraction of the
    /// current tick since the last tick's timestamp, divided by the effect's duration in ticks.
    /// Example: duration 10, 4 ticks elapsed and half a tick since the last one give 4.5 / 10 =
    /// 0.45, so the bar covers 55% of the container.
    /// </summary>
    private IEnumerator PerformCastProgress(ActiveSpell activeSpell)
    {
      this.progressBar.sizeDelta = new Vector2(this.progressBar.sizeDelta.x, this.progressBar.sizeDelta.y);
      var model = GlobalContext.GetModel<IMatchStateModel>();
      ObscuredInt currentTick = model.CurrentTick - activeSpell.ActivationTick;
      ObscuredInt duration = activeSpell.EndTick - activeSpell.ActivationTick;

      while (currentTick <= activeSpell.EndTick)
      {
        // While the match is paused the bar keeps its width but the loop keeps yielding, so it
        // resumes without restarting.
        if (!GlobalContext.GetModel<IMatchPauseModel>().IsPaused)
        {
          currentTick = model.CurrentTick - activeSpell.ActivationTick;
          float stampAdder = (Time.time - model.LastTickTimeStamp) / ( float )MatchTypes.TICK_TIME;
          float progress = (currentTick + stampAdder) / (float)duration;
          this.progressBar.sizeDelta = new Vector2(
            Mathf.Clamp((1f - progress) * this.progressBarContainer.rect.width, 0f, this.progressBarContainer.rect.width)
            , this.progressBar.sizeDelta.y);
        }

        // Yields once per frame so the bar is interpolated smoothly between ticks.
        yield return null;
      }
    }

    /// <summary>
    /// Animator parameter hashes are computed once and shared by all panels.
    /// </summary>
    private static class AnimatorParameters
    {
      public static readonly int BreakTrigger = Animator.StringToHash("Break");
      public static readonly int SpellCategory = Animator.StringToHash("SpellCategory");
    }
  }
}
