/*
 * Abstract base for a hero display that exposes three Inspector-assigned anchor transforms used
 * for placement, and leaves scaling, visibility, material and animation to subclasses.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public abstract class HeroView : MonoBehaviour
    {
        [SerializeField]
        private Transform headAnchor;
        [SerializeField]
        private Transform centerAnchor;
        [SerializeField]
        private Transform footAnchor;

        public Transform HeadAnchor => headAnchor;
        public Transform CenterAnchor => centerAnchor;
        public Transform FootAnchor => footAnchor;

        public abstract void SetScale(float scale);

        public abstract void SetVisible(bool isVisible);

        public abstract void SetMaterial(Material material);

        public abstract void SetAnimated(bool isAnimated);
    }
}
