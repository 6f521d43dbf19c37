// Stand-in for BestHTTP: the hidden object whose Update delivers finished requests on the engine's main loop.
using UnityEngine;

namespace BestHTTP
{
    internal class HTTPUpdateRunner : MonoBehaviour
    {
        private void Update()
        {
            HTTPManager.OnUpdate();
        }

        private void OnDestroy()
        {
            HTTPManager.RunnerDestroyed(this);
        }
    }
}
