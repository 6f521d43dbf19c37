using System;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;

using UnityUtilities.Animation.AnimationEvents.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Events.impl
{
  /// <summary>
  /// Timeout removals use exactly the same steps as Clear removals.
  /// </summary>
  public class TimeoutDestroyActionComponent : ClearDestroyActionComponent
  {
    protected override Boolean IsValidEvent(GridEntryDestroyEventVO eventVo)
    {
      return eventVo.Source == EDestructionSources.Timeout;
    }
  }
}
