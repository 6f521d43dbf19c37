/*
 * Runs the effect-spawn sequence of its base class for entries spawned by an active spell, with
 * the flight starting at the spawning player's active-spell anchor.
 */
using System;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;

using GameUtilities.Communication.Registries.impl;

using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Events.impl
{
  public class ActiveSpellSpawnActionComponent : EffectSpawnActionComponent
  {
    protected override Boolean IsValidEvent(GridEntrySpawnEventVO eventVo)
    {
      // Any other spawn source is ignored by this component.
      return eventVo.Source == ESpawnSources.ActiveSpell;
    }

    protected override Vector3 GetStartPosition()
    {
      return GlobalContext.GetService<MatchArenaService>()
                          .GetCharacterProjector(eventVo.Spawner)
                          .ActiveSpellAnchor.GetAnchorPosition();
    }
  }
}
