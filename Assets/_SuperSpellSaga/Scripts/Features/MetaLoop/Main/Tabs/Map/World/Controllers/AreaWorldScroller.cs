/*
 * Scrolls the map view to stages, slots, bosses or any world position, and sizes the scroll
 * content for an area. The ScrollRectScroller converts positions into normalized scroll
 * coordinates. A zero-size RectTransform parented under the scroller converts world positions into
 * its anchored space. The world is reached through a property that searches the scene for an
 * AreaWorld when the stored reference is null, and logs whether that search succeeded.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.UISystem.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers
{
    public class AreaWorldScroller
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AreaWorldScroller));

        private readonly ScrollRectScroller scroller;

        private AreaWorld _world;

        /// <summary>
        /// Unity's overloaded == treats a destroyed object as null, so a destroyed world also
        /// triggers the scene search; a failed search leaves the field null and is retried on the
        /// next access.
        /// </summary>
        private AreaWorld world
        {
            get
            {
                if (_world == null)
                {
                    _world = Object.FindObjectOfType<AreaWorld>();
                    if (_world == null)
                        LOGGER.LogError("World is null!");
                    else
                        LOGGER.LogWarning("World was NULL but was recovered.");
                }

                return _world;
            }
        }

        private readonly RectTransform positionConverter;

        public AreaWorldScroller(ScrollRectScroller scroller, AreaWorld world)
        {
            this.scroller = scroller;
            this._world = world;
            // The converter is a child of the scroller with zero size, so its anchoredPosition is
            // the target's offset from its anchor point inside the scroller.
            positionConverter = new GameObject("PositionConverter").AddComponent<RectTransform>();
            positionConverter.SetParent(scroller.transform, false);
            positionConverter.sizeDelta = Vector2.zero;
        }

        public void SetScrollable(bool isScrollable)
        {
            scroller.SetScrollable(isScrollable, false);
        }

        public void ScrollToStage(int stageId, ScrollParams scrollParams)
        {
            MapStageComponent stage = world.LookUp.GetStage(stageId);
            if (stage != null)
            {
                ScrollToWorldPosition(stage.transform.position, scrollParams);
            }
        }
        
        public void ScrollToSlot(int slotId, ScrollParams scrollParams)
        {
            if (world == null)
                return;
            
            MapSlotComponent slot = world.LookUp.GetSlot(slotId);
            if (slot != null)
            {
                ScrollToWorldPosition(slot.transform.position, scrollParams);
            }
        }

        public void ScrollToBoss(int areaId, ScrollParams scrollParams)
        {
            if (world == null)
                return;
            
            MapBossComponent boss = world.LookUp.GetBoss(areaId);
            if (boss != null)
            {
                ScrollToWorldPosition(boss.transform.position, scrollParams);
            }
        }

        public void ScrollToWorldPosition(Vector3 worldPosition, ScrollParams scrollParams)
        {
            Vector2 normalized = scroller.WorldToNormalized(worldPosition);
            scroller.ScrollTo(normalized, scrollParams);
        }

        public void UpdateScrollArea(ObscuredInt areaId)
        {
            if (world == null)
                return;
            
            AreaMap map = world.GetMap(areaId);
            if (map != null && map.ScrollMaximum != null)
            {
                Vector3 playerPosition = GetPositionInUISpace(world.transform);
                Vector3 maximumPosition = GetPositionInUISpace(map.ScrollMaximum);
                // Content height becomes the vertical gap between the world root and the map's
                // ScrollMaximum. With the root at y 0 and the maximum at y 1500 in UI space, the
                // content is 1500 high and its width is kept.
                float distance = Mathf.Abs(playerPosition.y - maximumPosition.y);

                scroller.ScrollRect.content.sizeDelta = new Vector2(scroller.ScrollRect.content.sizeDelta.x, distance);
            }
        }

        public void StopScrolling()
        {
            scroller.StopScrolling();
        }

        private Vector2 GetPositionInUISpace(Transform target)
        {
            // Setting the world position and then reading anchoredPosition expresses the target in
            // the converter's parent space; the Vector2 result drops z.
            positionConverter.position = target.position;
            return positionConverter.anchoredPosition;
        }
    }
}
