/*
 * Marks a transform with an EHeroAttachmentAnchors value that other code can read through the
 * Anchor property.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views
{
    public class HeroAttachmentAnchor : MonoBehaviour
    {
        public EHeroAttachmentAnchors Anchor => anchor;

        [SerializeField] private EHeroAttachmentAnchors anchor;
    }
}
