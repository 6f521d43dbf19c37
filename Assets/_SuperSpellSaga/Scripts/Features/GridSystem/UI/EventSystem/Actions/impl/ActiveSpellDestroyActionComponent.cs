/*
 * Plays the effect-destroy sequence of its base class for entries destroyed by an active spell,
 * but starts the flying destruction visual at the source player's active-spell anchor instead of
 * the entry-spawn anchor.
 */
using System;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Events.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;

using GameUtilities.Communication.Registries.impl;

using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.impl
{
  public class ActiveSpellDestroyActionComponent : EffectDestroyActionComponent
  {
    protected override Boolean IsValidEvent(GridEntryDestroyEventVO eventVo)
    {
      return eventVo.Source == EDestructionSources.ActiveSpell;
    }

    protected override Vector3 GetStartPosition()
    {
      // Read while the steps are built, so it uses the character projector of the event's
      // SourcePlayer at that moment.
      return GlobalContext.GetService<MatchArenaService>()
                          .GetCharacterProjector(eventVo.SourcePlayer)
                          .ActiveSpellAnchor.GetAnchorPosition();
    }
  }
}
