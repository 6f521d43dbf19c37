/*
 * Fills a bar while the player casts a spell, from empty to full over the cast. The cast-start
 * listener exists only while the component is enabled. Enabling it again picks up any cast already
 * running. The coroutine polls the cast model every frame. It stops once the model no longer
 * returns the same cast object for the caster.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
  public class CastBarPanel : MonoBehaviour, IPlayerView
  {
    [SerializeField]
    private RectTransform castBar;

    [SerializeField]
    private RectTransform castBarContainer;

    private SuperSpellPlayer player;

    /// <summary>
    /// Only stores the player; the listener is managed by OnEnable and OnDisable.
    /// </summary>
    public void SetPlayer(SuperSpellPlayer player)
    {
      this.player = player;
    }

    private void OnEnable()
    {
      GlobalContext.GetSignal<SpellCastStartedSignal>().AddListener(this.OnSpellCastStarted);

      // Catches a cast that began while the panel was disabled and the signal went unheard.
      if( this.player != null )
        this.ShowCurrentCast();
    }

    private void OnDisable()
    {
      GlobalContext.GetSignal<SpellCastStartedSignal>().RemoveListener(this.OnSpellCastStarted);
    }

    private void OnSpellCastStarted(SpellCastVO castVo)
    {
      if (castVo.Caster == this.player)
        this.ShowCurrentCast();
    }

    private void ShowCurrentCast()
    {
      var spellCast = GlobalContext.GetModel<IMatchCastModel>().GetCastingSpell(this.player);
      if (spellCast != null)
      {
        // Replaces any running progress coroutine so only the current cast drives the bar.
        this.StopAllCoroutines();
        this.StartCoroutine(this.PerformCastProgress(spellCast));
        this.castBar.sizeDelta = new Vector2(0, this.castBar.sizeDelta.y);
      }
    }

    /// <summary>
    /// Progress is the cast model's relative progress plus the fraction of the current tick since
    /// the last tick's timestamp, divided by the speed modifier. Example: progress 0.4, half a tick
    /// elapsed and modifier 2 give 0.4 + 0.25 = 0.65 of the container width.
    /// </summary>
    private IEnumerator PerformCastProgress(SpellCastVO currentSpellCast)
    {
      this.castBar.sizeDelta = new Vector2(0, this.castBar.sizeDelta.y);
      var matchStateModel = GlobalContext.GetModel<IMatchStateModel>();
      bool isCastingSpell = true;

      while (isCastingSpell)
      {
        SpellCastVO spellCast = GlobalContext.GetModel<IMatchCastModel>().GetCastingSpell(currentSpellCast.Caster);
        // Reference comparison: once the caster finishes or starts another cast, the model returns
        // a different object and this loop ends, leaving the bar at its last width.
        if (spellCast == currentSpellCast)
        {
          if (!GlobalContext.GetModel<IMatchPauseModel>().IsPaused)
          {
            ObscuredFloat progress = GlobalContext.GetModel<IMatchCastModel>().GetRelativeCastProgress(currentSpellCast.Caster);
            float stampAdder = (Time.time - matchStateModel.LastTickTimeStamp) / ( float )MatchTypes.TICK_TIME;
            int speedModifier = GlobalContext.GetModel<ICastSpeedModifierModel>().GetModifier(spellCast.Caster, currentSpellCast.Spell, spellCast.CastDurationTicks);
            // Keeps the divisor at 1 or more, so a zero or negative modifier cannot divide by zero
            // or flip the sign.
            speedModifier = Mathf.Max(speedModifier, 1);
            stampAdder /= speedModifier;
            float newProgress = (float)progress + stampAdder;
            this.castBar.sizeDelta = new Vector2(
              Mathf.Clamp(newProgress * this.castBarContainer.rect.width, 0f, this.castBarContainer.rect.width)
              , this.castBar.sizeDelta.y);
          }

          yield return null;
        }
        else
        {
          isCastingSpell = false;
        }
      }
    }
  }
}
