/*
 * Parents a hero view under this transform and offsets it so that the hero's chosen anchor point
 * (foot, head or center) sits on this object's position, scaled by a configurable factor. SetHero
 * first discards any previous hero and then positions and scales the new one. DestroyHero either
 * returns the view to the prefab pool or destroys its GameObject.
 */
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class HeroAnchor : MonoBehaviour
    {
        public enum EAnchors
        {
            Foot,
            Head,
            Center
        }

        [SerializeField]
        private EAnchors anchor;
        /// <summary>
        /// Scale applied to placed heroes; SetHero overwrites it whenever it is given a
        /// non-negative value.
        /// </summary>
        [SerializeField]
        private float heroScale = 1f;

        public HeroView HeroView => heroView;

        public bool HasHero => heroView != null;

        public float HeroScale => heroScale;

        private HeroView heroView;

        public void SetVisible(bool isVisible)
        {
            if (heroView != null)
            {
                heroView.SetVisible(isVisible);
            }
        }

        /// <summary>
        /// Uses the anchor configured in the Inspector; a negative heroScale keeps the current
        /// HeroScale.
        /// </summary>
        public void SetHero(HeroView heroInstance, float heroScale = -1)
        {
            SetHero(heroInstance, anchor, heroScale);
        }

        public void SetHero(HeroView heroInstance, EAnchors anchor, float heroScale = -1)
        {
            DestroyHero();

            if (heroScale >= 0f)
            {
                this.heroScale = heroScale;
            }

            heroView = heroInstance;
            heroView.transform.SetParent(transform, false);
            // The anchor's local offset is negated and multiplied by the scale so the anchor ends
            // up at this transform's origin, e.g. a foot anchor at (0, -2, 0) with scale 0.5 moves
            // the hero to (0, 1, 0).
            heroView.transform.localPosition = -GetAnchor(heroView, anchor).localPosition * HeroScale;

            heroView.SetScale(HeroScale);
        }

        private Transform GetAnchor(HeroView heroView, EAnchors anchor)
        {
            switch (anchor)
            {
                case EAnchors.Head:
                    return heroView.HeadAnchor;
                case EAnchors.Center:
                    return heroView.CenterAnchor;
                case EAnchors.Foot:
                // Any other value falls back to the foot anchor.
                default:
                    return heroView.FootAnchor;
            }
        }

        public void DestroyHero(bool pool = false)
        {
            if (heroView != null)
            {
                if (pool)
                {
                    PrefabPool.Pool(heroView);
                }
                else
                {
                    Destroy(heroView.gameObject);
                }
            }

            // Cleared even when nothing was held, so HasHero is false after every call.
            heroView = null;
        }
    }
}
