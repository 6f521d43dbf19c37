/*
 * Shows activeState and hides inactiveState when the toggle is active, and does the reverse when
 * it is not.
 */
using UnityEngine;
using UnityUtilities.Components.Toggle;

namespace UnityUtilities.Components
{
    public class ToggleableGameObject : AToggleComponent
    {
        [SerializeField] private GameObject activeState;
        [SerializeField] private GameObject inactiveState;

        protected override void UpdateUI(bool isActive)
        {
            activeState.SetActive(isActive);
            inactiveState.SetActive(!isActive);
        }
    }
}
