/*
 * Runs the effect-spawn sequence for entries spawned by a cast, starting the flight at the
 * spawner's active-spell anchor, the same point ActiveSpellSpawnActionComponent uses.
 */
using System;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;

using GameUtilities.Communication.Registries.impl;

using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Events.impl
{
  public class CastSpawnActionComponent : EffectSpawnActionComponent
  {
    protected override Boolean IsValidEvent(GridEntrySpawnEventVO eventVo)
    {
      // Only the Cast spawn source is accepted; any other source leaves this component idle.
      return eventVo.Source == ESpawnSources.Cast;
    }

    protected override Vector3 GetStartPosition()
    {
      return GlobalContext.GetService<MatchArenaService>()
                          .GetCharacterProjector(eventVo.Spawner)
                          .ActiveSpellAnchor.GetAnchorPosition();
    }
  }
}
