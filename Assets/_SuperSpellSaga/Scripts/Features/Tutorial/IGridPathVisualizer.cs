/*
 * Tutorial path visuals as coroutine steps for start, each reached coordinate, and end; a
 * Component's inherited transform satisfies the property.
 */
using System.Collections;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial
{
    public interface IGridPathVisualizer
    {
        Transform transform { get; }
        IEnumerator OnStart();
        IEnumerator OnCoordinateReached();
        IEnumerator OnEnd();
    }
}
