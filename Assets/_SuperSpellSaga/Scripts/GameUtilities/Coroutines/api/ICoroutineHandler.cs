using System.Collections;
using UnityEngine;

namespace GameUtilities.Coroutines.api
{
    /// <summary>
    /// Something that runs coroutines for others.
    /// </summary>
    public interface ICoroutineHandler
    {
        Coroutine StartCoroutine(IEnumerator routine);
        void StopCoroutine(Coroutine routine);
    }
}
