/*
 * Links one map stage to a pooled MapStageWidget, with a flag that tracks whether the widget has
 * been set up. The widget is created when shown, or when state arrives while visible, and is set
 * up only once state exists: stage definition, stage number, whether it is the area's last stage,
 * and whether the area has a boss. UpdateState marks the stage Active, Finished or Locked by
 * comparing look-up indices with the current stage, and shows points only on the active stage.
 * Hide returns the widget only when the stage is invisible and unreferenced, and clears the flag
 * so the next widget is set up again.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers
{
  public class StageUIController : ISliceContentController
  {
    private readonly MapStageComponent stage;
    private readonly AreaWorldWidgetFactory factory;
    private readonly AreaWorldLookUp lookUp;

    private AreaWorldState state;
    private MapStageWidget widget;
    private bool isVisible;
    /// <summary>
    /// True once the current widget has received SetStage; cleared when that widget is released.
    /// </summary>
    private bool isConfigured;

    public StageUIController(MapStageComponent stage, AreaWorldWidgetFactory factory, AreaWorldLookUp lookUp)
    {
      this.stage = stage;
      this.factory = factory;
      this.lookUp = lookUp;

      this.isVisible = false;
      // Other code gets the widget through Show and releases it through Hide.
      this.stage.WidgetAccessor = new ReferenceAccessor<MapStageWidget>(this.Show, this.Hide);
    }

    private MapStageWidget Show()
    {
      // A new widget, or an existing one still lacking setup, goes through setup; a widget already
      // set up is returned unchanged.
      if (this.widget == null || !this.isConfigured)
      {
        if (this.widget == null)
        {
          this.widget = this.factory.GetStageWidget(this.stage.transform.position);
        }
        // Without state the widget stays unconfigured; SetState later re-runs Show, which then
        // completes the setup.
        if (this.state != null)
        {
          // Both initial values are overwritten below before use.
          var lastStage = false;
          var isBossStage = true;
          var model = GameUtilities.Communication.Registries.impl.GlobalContext
            .GetModel<GameDatabaseModel>();
          var areaDefinition = model.Database.GetAreaDefinition(this.state.AreaId);
          // Last means the definition sits at the final index of the area's Stages list, e.g.
          // index 4 of 5. A definition missing from the list gives -1, which counts as last only
          // for an empty list.
          lastStage = areaDefinition.Stages.IndexOf(this.stage.Definition) == areaDefinition.Stages.Count - 1;
          // Set on every stage of the area from whether the area has a boss at all, not only on
          // the last stage.
          isBossStage = areaDefinition.AreaBoss != null;
          this.widget.SetStage(this.stage.Definition, this.stage.StageNumber, lastStage, isBossStage);
          this.isConfigured = true;
          // When Show is reached from SetState, UpdateState runs here and again after Show
          // returns.
          this.UpdateState();
        }
        else
        {
          LOGGER.LogWarning("No state available for stage: {0}", this.stage.StageId);
        }
      }

      return this.widget;
    }

    public void SetState(AreaWorldState state)
    {
      this.state = state;
      // A visible controller gets its widget here if Show had not produced one yet, and an existing
      // widget gets its setup.
      if (this.isVisible || this.widget != null)
      {
        this.Show();
      }

      if (this.widget != null)
      {
        this.UpdateState();
      }
    }

    private void UpdateState()
    {
      if (this.state == null)
      {
        return;
      }

      var stageState = this.GetStageState(this.state.StageId);
      this.widget.SetState(stageState);
      // Stage points are shown only on the active stage.
      if (stageState == EMapStageStates.Active)
      {
        this.widget.SetCurrentStagePoints(this.state.StagePoints);
      }
    }

    public void SetVisible(bool isVisible)
    {
      this.isVisible = isVisible;
      if (isVisible)
      {
        this.Show();
        return;
      }

      this.Hide();
    }

    private void Hide()
    {
      // Clearing isConfigured makes the next widget from the factory receive SetStage again.
      if (this.widget != null && !this.isVisible && !this.stage.WidgetAccessor.IsReferenced)
      {
        factory.Release(this.widget);
        this.widget = null;
        this.isConfigured = false;
      }
    }

    /// <summary>
    /// Active when the current stage is this one; Finished when the look-up places the current
    /// stage later; otherwise Locked, including equal indices. E.g. current index 7 and this stage
    /// 3 give Finished; current 3 and this 7 give Locked.
    /// </summary>
    private EMapStageStates GetStageState(int currentStageId)
    {
      if (currentStageId == this.stage.StageId)
      {
        return EMapStageStates.Active;
      }

      var currentStageIndex = this.lookUp.GetStageIndex(currentStageId);
      var stageIndex = this.lookUp.GetStageIndex(this.stage.StageId);

      if (currentStageIndex > stageIndex)
      {
        return EMapStageStates.Finished;
      }

      return EMapStageStates.Locked;
    }

    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(StageUIController));
  }
}
