/*
 * Presents a spell upgrade as a sequence driven by the animator. OnOpen fills texts, hero, spell
 * card and value widgets from the SpellUpgradeResult in the context, then fires NextStep. Each
 * animator state entry calls back here to record the step in animationState and start its work,
 * such as draining the spell point bar or revealing value widgets one by one. The value reveal
 * fires NextStep itself when done. Clicks and the back button read animationState to skip to level
 * up, jump to the final result, or advance from the waiting step, and leaving the Hide state
 * closes the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Characters.Vos;
using Assets.Source.Prefabed;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;
using UnityUtilities.UI.Helpers;
using SpellDefinition = Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs.SpellDefinition;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellUpgrade {
  public class SpellUpgradeDialog : ADialog, INotifyableDialog {
    [SerializeField]
    private References references;
    [SerializeField]
    private Config config;
    [PrefabLink, SerializeField]
    private SpellCardVisualizer spellCardVisualizer;

    private AudioPlayerHandle introAudioHandle;

    private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SpellUpgradeDialog));

    /// <summary>
    /// Last step reported by an animator callback; OnClick picks its action from this.
    /// </summary>
    private EAnimationStates animationState;
    private SpellUpgradeResult spellUpgradeResult;
    /// <summary>
    /// Pool built once in InitializeView and reused on every open.
    /// </summary>
    private List<SpellValueUpgradeWidget> valueWidgets;

    /// <summary>
    /// Widgets filled for the current upgrade, in display order; ShowValueWidgets reveals exactly
    /// these.
    /// </summary>
    private List<SpellValueUpgradeWidget> valuesToShow;

    protected override void InitializeView() {
      base.InitializeView();

      Banderole = null;
      CurrencyBar = null;

      // Pool size is lists times widgets per row, e.g. 2 lists and 3 per row give 6. Values beyond
      // that are not shown.
      valueWidgets = new List<SpellValueUpgradeWidget>(references.ValueLists.Length * config.ValueWidgetsPerRow);
      valuesToShow = new List<SpellValueUpgradeWidget>(references.ValueLists.Length * config.ValueWidgetsPerRow);

      foreach (Transform valueList in references.ValueLists) {
        for (var index = 0; index < config.ValueWidgetsPerRow; index++) {
          SpellValueUpgradeWidget widget = Instantiate(references.ValueWidgetPrefab, valueList, false);
          valueWidgets.Add(widget);
        }
      }

      spellCardVisualizer.gameObject.SetSortingLayerInHierarchy("UI", true);

      // Callbacks are bound to the state hashes in AnimatorParameters and registered once per
      // view, not per open. A state renamed in the controller no longer matches its hash.
      references.Animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.ConsumeSpellPointsState, OnConsumeSpellPoints);
      references.Animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.LevelUpState, OnLevelUp);
      references.Animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.ValuePresentationState, OnPresentValues);
      references.Animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.HeroXpPresentation, OnPresentHeroXp);
      references.Animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.WaitForClickState, OnPresentationFinished);
      references.Animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.HideState, OnHide);
      // Closing waits until the Hide state is left, so the outro plays out before RequestClose.
      references.Animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, AnimatorParameters.HideState, OnHidden);
      references.ClickArea.onClick.AddListener(OnClick);
    }

    protected override void OnOpen() {
      base.OnOpen();

      SpellUpgradeDialogContext context = GetContext<SpellUpgradeDialogContext>();

      if (context != null) {
        Setup(context.UpgradeResult);
        spellCardVisualizer.gameObject.SetActive(true);
        // OutroSpeed may still hold OutroSkipAnimationSpeed from a skip in an earlier open, so it
        // goes back to normal speed.
        references.Animator.SetFloat(AnimatorParameters.OutroSpeed, 1);
        // Starts the sequence. animationState is Intro from here, so a click during the intro
        // skips to level up.
        TriggerNextStep();
        animationState = EAnimationStates.Intro;
      } else {
        LOGGER.LogWarning("No context found! Closing SpellUpgradeDialog.");
        RequestClose();
      }
    }

    protected override void OnClose() {
      base.OnClose();
      spellCardVisualizer.gameObject.SetActive(false);
    }

    private void Setup(SpellUpgradeResult spellUpgrade) {
      spellUpgradeResult = spellUpgrade;
      SpellVO spellVO = spellUpgradeResult.Spell;

      references.SpellNameTxt.SetText(new LocalizedText(spellVO.SpellDefinition.Description.Name));
      references.SpellCategoryTxt.SetText(new LocalizedText(spellVO.SpellDefinition.Category.CategoryName));
      references.CategoryIcon.sprite = spellVO.SpellDefinition.Category.UiIcon;
      references.OldLevelTxt.SetText(new LocalizedNumber(spellUpgrade.PreviousSpellLevel));
      references.NewLevelTxt.SetText(new LocalizedNumber(spellUpgrade.NewSpellLevel));
      // Bar starts full, showing consumed over consumed points; AnimateProgressBar drains it to
      // zero.
      references.ProgressTxt.SetText(new LocalizedText("label_spellPointProgress_spellUpgrade", spellUpgradeResult.ConsumedSpellPoints, spellUpgradeResult.ConsumedSpellPoints));
      references.ProgressBar.SetProgress(1);

      spellCardVisualizer.SetSpell(spellVO.SpellDefinition);

      // The spell must have a tree owner with a hero owner; the debugger builds this chain from
      // the active hero.
      CharacterDefinition heroDefinition = spellVO.Owner.Owner.Definition;
      references.HeroNameTxt.SetText(new LocalizedText(heroDefinition.Details.CharacterName));

      // A copy of the hero's UI prefab, with animation off, is handed to the anchor.
      var hero = Instantiate(spellVO.Owner.Owner.ActiveSkin.LoadUiPrefab());
      hero.SetAnimated(false);
      references.HeroAnchor.SetHero(hero);

      references.XpIncomeTxt.SetText(new LocalizedRewardAmount(spellUpgrade.EarnedHeroXp));

      SetupValueWidgets();
    }

    /// <summary>
    /// Intro or point drain jump to level up. Level up, XP or value presentation jump to the final
    /// result. Only the waiting step advances the animator, and clicks while hiding or hidden do
    /// nothing.
    /// </summary>
    private void OnClick() {
      switch (animationState) {
        case EAnimationStates.Intro:
        case EAnimationStates.ConsumeSpellPoints:
          SkipToLevelUp();
          break;
        case EAnimationStates.LevelUp:
        case EAnimationStates.PresentingHeroXp:
        case EAnimationStates.PresentingValues:
          SkipToResult();
          break;
        case EAnimationStates.WaitingForClick:
          TriggerNextStep();
          break;
      }
    }

    /// <summary>
    /// Resets every pooled widget to hidden, zero scale and out of layout. It then enables one
    /// widget per collected value, in order, and shows only as many value lists as those widgets
    /// fill.
    /// </summary>
    private void SetupValueWidgets() {
      valuesToShow.Clear();

      foreach (SpellValueUpgradeWidget widget in valueWidgets) {
        widget.transform.localScale = Vector3.zero;
        widget.Hide();
        UnityUtilities.Extensions.ComponentExtensions.RequireComponent<LayoutElement>(widget).ignoreLayout = true;
      }
      List<DetailEntry> values = CollectValues(spellUpgradeResult.Spell.SpellDefinition.Description, spellUpgradeResult.PreviousSpellLevel, spellUpgradeResult.NewSpellLevel);

      var count = 0;
      foreach (DetailEntry value in values) {
        // Filled in pool order, so the first ValueWidgetsPerRow values land under the first list.
        SpellValueUpgradeWidget widget = valueWidgets[count];
        widget.Setup(value.Icon, value.Title, value.OldValue, value.NewValue);
        widget.transform.localScale = Vector3.one;
        UnityUtilities.Extensions.ComponentExtensions.RequireComponent<LayoutElement>(widget).ignoreLayout = false;
        valuesToShow.Add(widget);
        count++;

        // Stops when the pool is full; remaining values are dropped.
        if (count >= valueWidgets.Count) {
          break;
        }
      }

      // Rows needed, rounded up: 4 values at 3 per row give ceil(1.33) = 2 lists, and 0 values
      // hide every list. Unused lists get zero scale and leave the layout.
      var requiredListsForCount = Mathf.CeilToInt(count / (float)config.ValueWidgetsPerRow);
      for (var index = 0; index < references.ValueLists.Length; index++) {
        Transform valueList = references.ValueLists[index];
        if (index < requiredListsForCount) {
          UnityUtilities.Extensions.ComponentExtensions.RequireComponent<LayoutElement>(valueList).ignoreLayout = false;
          valueList.localScale = Vector3.one;
        }
        else {
          UnityUtilities.Extensions.ComponentExtensions.RequireComponent<LayoutElement>(valueList).ignoreLayout = true;
          valueList.localScale = Vector3.zero;
        }
      }
    }

    private void OnPresentValues() {
      animationState = EAnimationStates.PresentingValues;
      // Ends a progress bar drain that may still be running before the values are revealed.
      StopAllCoroutines();
      StartCoroutine(ShowValueWidgets());
    }

    private void OnPresentHeroXp() {
      animationState = EAnimationStates.PresentingHeroXp;
    }

    /// <summary>
    /// Reveals widgets at ValueShowInterval spacing, and only the last carries the completion
    /// callback that fires NextStep. With 3 widgets at 0.3 s they start at 0, 0.3 and 0.6 s, and
    /// the animator advances when the third finishes. With none, NextStep fires at once.
    /// </summary>
    private IEnumerator ShowValueWidgets() {
      if (valuesToShow.Count == 0) {
        OnAllValuesShown();
        yield break;
      }

      // One wait object reused for every interval.
      var delayYield = new WaitForSeconds(config.ValueShowInterval);

      var widgetCount = valuesToShow.Count - 1;
      for (var index = 0; index < widgetCount; index++) {
        valuesToShow[index].Show();
        yield return delayYield;
      }

      valuesToShow[valuesToShow.Count - 1].Show(OnAllValuesShown);
    }

    private void OnAllValuesShown() {
      TriggerNextStep();
    }

    private void OnConsumeSpellPoints() {
      animationState = EAnimationStates.ConsumeSpellPoints;
      StopAllCoroutines();
      StartCoroutine(AnimateProgressBar());
    }

    private void OnLevelUp() {
      animationState = EAnimationStates.LevelUp;
    }

    private void OnPresentationFinished() {
      animationState = EAnimationStates.WaitingForClick;
    }

    /// <summary>
    /// Drains the bar over the length of the layer 0 state just entered, so bar and animation end
    /// together. Example: 30 consumed points halfway through show 15 and a half-full bar. The exact
    /// zero is set after the loop because the last frame's progress stays below 1.
    /// </summary>
    private IEnumerator AnimateProgressBar() {
      var animationLength = references.Animator.GetCurrentAnimatorStateInfo(0).length;

      var duration = 0f;
      int requiredSpellPointsForUpgrade = spellUpgradeResult.ConsumedSpellPoints;
      var startAmount = requiredSpellPointsForUpgrade;

      var progressText = new LocalizedText("label_spellPointProgress_spellUpgrade", startAmount, requiredSpellPointsForUpgrade);

      while (duration < animationLength) {
        var progress = duration / animationLength;
        var value = Mathf.RoundToInt(Mathf.Lerp(startAmount, 0, progress));
        progressText.SetParameters(value, requiredSpellPointsForUpgrade);
        references.ProgressTxt.SetText(progressText);
        references.ProgressBar.SetProgress(1 - progress);

        // Waits a frame before adding its time, so the first frame shows the full amount.
        yield return null;
        duration += Time.deltaTime;
      }

      progressText.SetParameters(0, requiredSpellPointsForUpgrade);
      references.ProgressTxt.SetText(progressText);
      references.ProgressBar.SetProgress(0);
    }

    /// <summary>
    /// Jumps the animator to the start of LevelUp, puts the bar and text at their drained end
    /// state, and swaps intro audio for the level up sound. StopAllCoroutines ends a running drain,
    /// so it cannot overwrite the bar afterwards.
    /// </summary>
    private void SkipToLevelUp() {
      StopAllCoroutines();
      references.Animator.SetFloat(AnimatorParameters.OutroSpeed, config.OutroSkipAnimationSpeed);
      references.Animator.Play(AnimatorParameters.LevelUpState, 0, 0f);
      references.ProgressBar.SetProgress(0);
      references.ProgressTxt.SetText(new LocalizedText("label_spellPointProgress_spellUpgrade", 0, spellUpgradeResult.ConsumedSpellPoints));

      references.AudioPlayer.StopAudio(config.IntroAudio);
      references.AudioPlayer.PlayAudio(config.LevelUAudio);
    }

    /// <summary>
    /// Jumps to WaitForClick and shows every value widget at once. Unused widgets keep the zero
    /// scale set in SetupValueWidgets and stay invisible.
    /// </summary>
    private void SkipToResult() {
      references.AudioPlayer.StopAudio(config.IntroAudio);
      references.AudioPlayer.StopAudio(config.LevelUAudio);
      references.Animator.Play(AnimatorParameters.WaitForClickState, 0, 0f);
      references.Animator.SetFloat(AnimatorParameters.OutroSpeed, config.OutroSkipAnimationSpeed);
      // Animator.Play takes effect on the next animator update; the two manual updates apply the
      // state change now.
      references.Animator.Update(0f);
      references.Animator.Update(Mathf.Epsilon);
      StopAllCoroutines();

      references.ProgressBar.SetProgress(0);
      references.ProgressTxt.SetText(new LocalizedText("label_spellPointProgress_spellUpgrade", 0, spellUpgradeResult.ConsumedSpellPoints));

      foreach (SpellValueUpgradeWidget widget in valueWidgets) {
        widget.ShowInstant();
      }
      
      // Same forced achievement update as Event_TriggerAchievement.
      GlobalContext.GetService<GlobalAchievementService>()
            .ForceAchievementUpdate(EPlayerStatTypes.SpellLevelReached, EPlayerStatTypes.SpellUpgraded);
    }

    private void OnHide() {
      animationState = EAnimationStates.Hiding;
      references.AudioPlayer.StopAll();
    }

    private void OnHidden() {
      animationState = EAnimationStates.Hidden;
      RequestClose();
    }

    private void TriggerNextStep() {
      references.Animator.SetTrigger(AnimatorParameters.NextStep);
    }

    /// <summary>
    /// Builds old/new value pairs in two passes. The first takes detail entries sorted by category
    /// and keeps only LeveledPower entries whose computed power differs between the two levels. The
    /// second appends every upgrade detail, changed or not.
    /// </summary>
    private List<DetailEntry> CollectValues(SpellDescriptionDefinition spellDescription, int prevSpellLevel, int newLevel) {
      var sortedEntries = new List<SpellDetailsEntry>(spellDescription.DetailEntries);
      // Sorts a copy, so the definition's own list order is kept.
      sortedEntries.Sort((x, y) => { return x.Category.CompareTo(y.Category); });

      var values = new List<DetailEntry>(spellDescription.DetailEntries.Count + spellDescription.UpgradeDetails.Count);
      foreach (SpellDetailsEntry entry in sortedEntries) {
        if (entry.Category.ValueType == SpellDetailsCategoryDefinition.ECategoryValueTypes.LeveledPower) {
          // int.Parse throws if a LeveledPower entry's value is not an integer string.
          var basePower = int.Parse(entry.Value);
          var previousPower = (int)SpellDefinition.GetCalculatedPower(prevSpellLevel, basePower);
          var newPower = (int)SpellDefinition.GetCalculatedPower(newLevel, basePower);

          if (newPower != previousPower) {
            values.Add(new DetailEntry {
              Icon = entry.Category.CategoryIcon,
              Title = new LocalizedText(entry.Category.CategoryName),
              NewValue = newPower,
              OldValue = previousPower
            });
          }
        }
      }

      foreach (SpellUpgradeDetailEntry upgradeDetailDefinition in spellDescription.UpgradeDetails) {
        // The computed power is cast to int before the multiplier is applied, so any fraction is
        // dropped first.
        var previousValue = (int)SpellDefinition.GetCalculatedPower(prevSpellLevel, upgradeDetailDefinition.BasePower) * upgradeDetailDefinition.Multiplier;
        var newValue = (int)SpellDefinition.GetCalculatedPower(newLevel, upgradeDetailDefinition.BasePower) * upgradeDetailDefinition.Multiplier;

        values.Add(new DetailEntry {
          Icon = upgradeDetailDefinition.Icon,
          Title = new LocalizedText(upgradeDetailDefinition.Title),
          NewValue = newValue,
          OldValue = previousValue
        });
      }

      return values;
    }

    /// <summary>
    /// Display data for one value widget.
    /// </summary>
    private class DetailEntry {
      public ILocalizedText Title;
      public Sprite Icon;
      public int OldValue;
      public int NewValue;
    }

    /// <summary>
    /// Back behaves exactly like a click, skipping or advancing by the current step.
    /// </summary>
    protected override void OnBackButtonPressed() {
      OnClick();
    }

    public void Event_TriggerAchievement() {
      GlobalContext.GetService<GlobalAchievementService>()
            .ForceAchievementUpdate(EPlayerStatTypes.SpellLevelReached, EPlayerStatTypes.SpellUpgraded);
    }

    #region INotifyableDialog

    /// <summary>
    /// Only achievement notifications may appear over this dialog.
    /// </summary>
    public bool NotificationAllowed(ENotificationType type) {
      return type == ENotificationType.Achievement;
    }

    #endregion

    #region Nested type: AnimatorParameters

    /// <summary>
    /// Hashes are computed once. The strings must match parameter and state names in the animator
    /// controller, and ConsumeSpellPointsState refers to the state named ProgressBarAnimation.
    /// </summary>
    private static class AnimatorParameters {
      public static readonly int NextStep = Animator.StringToHash("NextStep");
      public static readonly int OutroSpeed = Animator.StringToHash("OutroSpeed");

      public static readonly int ConsumeSpellPointsState = Animator.StringToHash("ProgressBarAnimation");
      public static readonly int LevelUpState = Animator.StringToHash("LevelUp");
      public static readonly int ValuePresentationState = Animator.StringToHash("ValuePresentation");
      public static readonly int HeroXpPresentation = Animator.StringToHash("HeroXpPresentation");
      public static readonly int WaitForClickState = Animator.StringToHash("WaitForClick");
      public static readonly int HideState = Animator.StringToHash("Hide");
    }

    #endregion

    #region Nested type: EAnimationStates

    /// <summary>
    /// Steps of the sequence, set by OnOpen and the animator callbacks.
    /// </summary>
    private enum EAnimationStates {
      Hidden,
      Intro,
      ConsumeSpellPoints,
      LevelUp,
      PresentingValues,
      PresentingHeroXp,
      WaitingForClick,
      Hiding
    }

    #endregion

    #region Nested type: Config

    [System.Serializable]
    private class Config {
      public AAudioProvider IntroAudio;
      public AAudioProvider LevelUAudio;

      /// <summary>
      /// Seconds between value widget reveals.
      /// </summary>
      public float ValueShowInterval = 0.3f;

      /// <summary>
      /// Widgets per value list; it also sets pool size and the row count.
      /// </summary>
      public int ValueWidgetsPerRow = 3;
      /// <summary>
      /// Written to the OutroSpeed animator float when the user skips; OnOpen restores 1.
      /// </summary>
      public float OutroSkipAnimationSpeed = 2f;
    }

    #endregion

    #region Nested type: References

    [System.Serializable]
    private class References {
      /// <summary>
      /// Each list is one row of value widgets.
      /// </summary>
      public Transform[] ValueLists;
      public SpellValueUpgradeWidget ValueWidgetPrefab;
      public Animator Animator;
      public LocalizedTextComponent SpellNameTxt;
      public LocalizedTextComponent SpellCategoryTxt;
      public LocalizedTextComponent NewLevelTxt;
      public LocalizedTextComponent OldLevelTxt;
      public LocalizedTextComponent ProgressTxt;
      public Image CategoryIcon;
      public Button ClickArea;
      public LocalizedTextComponent HeroNameTxt;
      public LocalizedTextComponent XpIncomeTxt;
      public UnityUtilities.UI.impl.ProgressBar ProgressBar;
      public HeroAnchor HeroAnchor;
      public AnimationKeyAudioPlayer AudioPlayer;
    }

    #endregion
  }
}
