/*
 * Holds four badge slots, each pairing a parent transform with a prefab and creating its badge
 * only on first access. The properties and GetBadges all read through that lazy getter, so
 * enumerating GetBadges instantiates any badge not yet made.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Controllers
{
    public class NotificationBadgeController : AWidget
    {
        [SerializeField]
        private Badge starBadge;
        [SerializeField]
        private Badge collectBadge;
        [SerializeField]
        private Badge exclamationBadge;
        [SerializeField]
        private Badge newsBadge;

        public IEnumerable<NotificationBadge> GetBadges()
        {
            yield return starBadge.Instance;
            yield return collectBadge.Instance;
            yield return exclamationBadge.Instance;
            yield return newsBadge.Instance;
        }

        public NotificationBadge StarBadge { get { return starBadge.Instance; } }
        public NotificationBadge CollectBadge { get { return collectBadge.Instance; } }
        public NotificationBadge ExlamationBadge { get { return exclamationBadge.Instance; } }
        public NotificationBadge NewsBadget { get { return newsBadge.Instance; } }

        [System.Serializable]
        private class Badge
        {
            [SerializeField]
            private Transform parent;
            [SerializeField]
            private NotificationBadge prefab;

            private NotificationBadge instance;

            public NotificationBadge Instance
            {
                get
                {
                    // The first call instantiates the prefab at the parent's position with no
                    // rotation, parented to it, and later calls return the stored instance.
                    return instance ?? (instance = Object.Instantiate(prefab, parent.position, Quaternion.identity, parent));
                }
            }
        }
    }
}
