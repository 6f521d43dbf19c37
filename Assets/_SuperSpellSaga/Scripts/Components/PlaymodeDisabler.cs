/*
 * Deactivates its GameObject, and therefore all its children, during Awake at runtime.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Components
{
    public class PlaymodeDisabler : MonoBehaviour
    {
        void Awake()
        {
            this.gameObject.SetActive(false);
        }
    }
}
