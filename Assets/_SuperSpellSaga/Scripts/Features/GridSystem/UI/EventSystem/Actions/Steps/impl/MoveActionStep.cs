using System;
using System.Collections;

using UnityEngine;

using UnityUtilities.Components;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.impl
{
  /// <summary>
  /// Step that moves a transform with the given mover from a start position to a target at a
  /// fixed speed. The target is asked for when the step runs, not when it is built.
  /// </summary>
  public class MoveActionStep : api.IActionStep
  {
    private readonly ATransformMover mover;
    private readonly Transform movingTransform;
    private readonly Vector3 startPosition;
    private readonly Func<Vector3> targetPositionProvider;
    private readonly float speed;

    public MoveActionStep(ATransformMover mover,
                          Transform movingTransform,
                          Vector3 startPosition,
                          Func<Vector3> targetPositionProvider,
                          float speed)
    {
      this.mover = mover;
      this.movingTransform = movingTransform;
      this.startPosition = startPosition;
      this.targetPositionProvider = targetPositionProvider;
      this.speed = speed;
    }

    public IEnumerator Execute()
    {
      this.mover.TargetTransform = this.movingTransform;

      yield return this.mover.StartMoveWithSpeed(this.startPosition, this.targetPositionProvider(), this.speed);
    }

    public void CancelExecution()
    {
      this.mover.StopMove();
    }
  }
}
