/*
 * This match-arena hero view passes HeroView's scale, visibility, material and animation calls to
 * serialized child parts: a visuals node, a mesh renderer and a Spine skeleton. Attachment anchors
 * are collected once in Awake and searched by kind. Character effects are looked up again on every
 * toggle.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Components;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Spine.Unity;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views
{
    public class MatchCharacter : HeroView
    {
        [SerializeField]
        private CharacterProjectorAnimator animator;

        [SerializeField]
        private MeshRenderer meshRenderer;

        [SerializeField]
        private SkeletonAnimation skeleton;

        [SerializeField]
        private Transform visualsNode;

        // - - - - - - - - - - - - -  anchors - - - - - - - - - - - - - - - - - 
        private HeroAttachmentAnchor[] anchors;

        public CharacterProjectorAnimator Animator
        {
            get { return animator; }
        }

        private void Awake()
        {
            // Passing true includes inactive children, so anchors under a hidden visuals node are
            // still found. Anchors added after Awake are not seen.
            anchors = GetComponentsInChildren<HeroAttachmentAnchor>(true);
        }

        public override void SetScale(float scale)
        {
            // Only the visuals node is scaled, so this object's own transform stays as it is. The
            // same value on all axes keeps proportions.
            visualsNode.localScale = new Vector3(scale, scale, scale);
        }

        public override void SetVisible(bool isVisible)
        {
            // Deactivating only the visuals node leaves this component and its GameObject active.
            visualsNode.gameObject.SetActive(isVisible);
        }

        public override void SetMaterial(Material material)
        {
            meshRenderer.material = material;
        }

        public void SetSortingLayer(string layerName, int sortingOrder = 0)
        {
            meshRenderer.sortingLayerName = layerName;
            // Omitting sortingOrder sets it back to 0 rather than keeping an earlier order.
            meshRenderer.sortingOrder = sortingOrder;
        }

        public override void SetAnimated(bool isAnimated)
        {
            // Disabling the SkeletonAnimation component stops its per-frame updates.
            skeleton.enabled = isAnimated;
        }

        public void SetEffectsEnabled(bool enable)
        {
            // The search includes inactive children and runs on each call, so effects added after
            // Awake are covered too.
            var effects = GetComponentsInChildren<ICharacterEffect>(true);
            foreach (var characterEffect in effects)
            {
                characterEffect.SetEnabled(enable);
            }
        }

        public HeroAttachmentAnchor GetAnchor(EHeroAttachmentAnchors anchor)
        {
            foreach (HeroAttachmentAnchor heroAttachmentAnchor in anchors)
            {
                if (heroAttachmentAnchor.Anchor == anchor)
                {
                    return heroAttachmentAnchor;
                }
            }
            // Returns null when no anchor has this kind. If several share it, the first one in
            // hierarchy order wins.
            return null;
        }
    }
}
