/*
 * Shows and hides area maps and their slices according to whether they overlap the viewport. Cull
 * takes the viewport's world rect, enlarges it by PreloadSize, then walks world.Maps in order with
 * a three-state scan. Maps before the first overlap are tested, and the run of overlapping maps is
 * shown and has its slices scanned the same way. Once that run ends, every later map is hidden
 * without a test. The scan relies on maps and slices being ordered along the scroll axis, so that
 * the visible ones form a single run.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers
{
    public class AreaWorldCulling
    {
        private enum ECullingStates
        {
            LowerCulling,
            Visible,
            UpperCulling
        }
        private static readonly Vector3[] worldCornersContainer = new Vector3[4];

        /// <summary>
        /// GetWorldCorners fills the shared buffer as bottom-left, top-left, top-right,
        /// bottom-right, so index 0 is the minimum and index 2 the maximum corner.
        /// </summary>
        public static Rect GetWorldRect(RectTransform rectTransform)
        {
            rectTransform.GetWorldCorners(worldCornersContainer);
            var minPos = worldCornersContainer[0];
            var maxPos = worldCornersContainer[2];
            var worldRect = Rect.MinMaxRect(minPos.x, minPos.y, maxPos.x, maxPos.y);
            return worldRect;
        }

        /// <summary>
        /// The size grows by preloadSize in total, half on each side, around the same center; a
        /// 100x200 rect with preloadSize 50 becomes 150x250. Rect is a struct, so the caller's copy
        /// is unchanged.
        /// </summary>
        public static Rect GetPreloadRect(Rect cullingRect, float preloadSize)
        {
            var centerCopy = cullingRect.center;
            cullingRect.size = new Vector2(cullingRect.width + preloadSize, cullingRect.height + preloadSize);
            cullingRect.center = centerCopy;
            return cullingRect;
        }

        public float PreloadSize { get; set; }
        public Func<AreaDefinition, bool> AreaCullPredicate { get; set; }
        private readonly AreaWorld world;
        private readonly RectTransform viewport;

        public AreaWorldCulling(AreaWorld world, RectTransform viewport)
        {
            this.world = world;
            this.viewport = viewport;
        }

        public void Cull()
        {
            Rect cullRect = GetWorldRect(viewport);
            Cull(cullRect);
        }

        private void Cull(Rect cullingRect)
        {
            cullingRect = GetPreloadRect(cullingRect, PreloadSize);

            ECullingStates state = ECullingStates.LowerCulling;

            bool isAreaVisible = false;
            foreach (AreaMap map in world.Maps)
            {
                // A null predicate culls every map. Maps the predicate rejects are forced visible
                // with all their slices and leave the scan state untouched.
                if (AreaCullPredicate == null || AreaCullPredicate(map.Area))
                {
                    if (state == ECullingStates.UpperCulling)
                    {
                        isAreaVisible |= map.IsVisible;
                        map.SetVisible(false);
                        continue;
                    }

                    bool isVisible = Cull(cullingRect, map.GetRect());
                    isAreaVisible |= (map.IsVisible && !isVisible); 
                    map.SetVisible(isVisible);

                    if (isVisible)
                    {
                        state = ECullingStates.Visible;
                        // Slices are scanned only for overlapping maps; slices of hidden maps keep
                        // whatever visibility they last had.
                        CullSlices(cullingRect, map.Slices);
                    }
                    else if (state == ECullingStates.Visible)
                    {
                        state = ECullingStates.UpperCulling;
                    }
                }
                else
                {
                    map.SetVisible(true);
                    foreach (AreaMapSlice slice in map.Slices)
                    {
                        slice.SetVisible(true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the rects overlap, which here means visible.
        /// </summary>
        private bool Cull(Rect cullingRect, Rect rect)
        {
            return rect.Overlaps(cullingRect);
        }

        private void CullSlices(Rect cullingRect, System.Collections.Generic.List<AreaMapSlice> slices)
        {
            ECullingStates state = ECullingStates.LowerCulling;

            for (int i = 0; i < slices.Count; i++)
            {
                AreaMapSlice slice = slices[i];

                if (state == ECullingStates.UpperCulling)
                {
                    slice.SetVisible(false);
                    continue;
                }

                Rect rect = slice.GetRect();
                bool isVisible = Cull(cullingRect, rect);
                slice.SetVisible(isVisible);

                if (state == ECullingStates.LowerCulling && isVisible)
                {
                    state = ECullingStates.Visible;
                }
                else if (state == ECullingStates.Visible && !isVisible)
                {
                    state = ECullingStates.UpperCulling;
                }
            }
        }

    }
}
