/*
 * Removes its own component on Awake, so it has no further effect.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.AssetsSubSys.MonoBehaviours
{
    public class ForcePortraitResolution : MonoBehaviour
    {
        private void Awake()
        {
            Destroy(this);
        }
    }
}
