/*
 * Shows selection by swapping two sets of GameObjects. After the base label colouring runs, the
 * selected set is active exactly when the button is selected and the unselected set exactly when
 * it is not.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.TabViews
{
    public class StaticTabBarButton : TabBarButton
    {
        [SerializeField]
        private GameObject[] selectedVisuals;
        [SerializeField]
        private GameObject[] unselectedVisuals;

        public override void SetSelected(bool isSelected)
        {
            base.SetSelected(isSelected);
            foreach (var visual in selectedVisuals)
            {
                visual.SetActive(isSelected);
            }
            foreach (var visual in unselectedVisuals)
            {
                visual.SetActive(!isSelected);
            }
        }
    }
}
