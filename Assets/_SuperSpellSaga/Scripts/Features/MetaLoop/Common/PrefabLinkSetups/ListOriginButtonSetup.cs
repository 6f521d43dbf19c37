/*
 * Configures a ListOriginButton on an instantiated prefab by forwarding the scroller and scroll
 * settings from the Inspector in one Setup call. It derives from APrefabInstanceSetup directly
 * rather than from ButtonSetup, so no click event is registered here.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.PrefabLinkSetups
{
    public class ListOriginButtonSetup : APrefabInstanceSetup<ListOriginButton>
    {
        [SerializeField]
        private DynamicListScroller scroller;
        
        [SerializeField]
        private Vector2 originPosition;

        [SerializeField]
        private float scrollTime = 0.5f;
        
        /// <summary>
        /// Limited to 0–1 in the Inspector; the defaults are 0.5 for scrollTime, 0.025 here, Up for
        /// direction and 1 for minEntries.
        /// </summary>
        [SerializeField, Range(0f, 1f)]
        private float minScrollOffset = 0.025f;

        [SerializeField]
        private ListOriginButton.EDirection direction = ListOriginButton.EDirection.Up;

        [SerializeField]
        private int minEntries = 1;
        
        protected override void OnPrefabInstantiated(ListOriginButton component)
        {
            component.Setup(scroller, originPosition, scrollTime, minScrollOffset, direction, minEntries);
        }
    }
}
