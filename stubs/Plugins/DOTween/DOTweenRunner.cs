// Stand-in for DOTween: the hidden object whose Update drives the tweens on the engine's player loop.
using UnityEngine;

namespace DG.Tweening
{
    internal class DOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Tick(Time.deltaTime);
        }

        private void OnDestroy()
        {
            DOTween.RunnerDestroyed(this);
        }
    }
}
