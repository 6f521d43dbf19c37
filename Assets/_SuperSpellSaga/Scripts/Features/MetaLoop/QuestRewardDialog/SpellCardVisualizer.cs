/*
 * Draws a spell card from a spell definition: the icon and its material, background, category
 * icon, rarity socket and the colour of the icon ring. Backgrounds and colours come from the
 * spell's mana type, unless the caller supplies a background. The card can also tint all its
 * renderers, swap a category effect onto the category icon and hide the category gem.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using System;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog
{
    public class SpellCardVisualizer : MonoBehaviour
    {
        [SerializeField] private UnifiedRenderer categoryIcon;
        [SerializeField] private UnifiedRenderer spellIcon;
        [SerializeField] private UnifiedRenderer spellRaritySocket;
        [SerializeField] private UnifiedRenderer cardBackground;
        [SerializeField] private UnifiedRenderer spellIconRing;

        private UnifiedRenderer[] spriteRenderers;

        private void Awake()
        {
            // Collected once, so SetTintColor reaches only the active children found at Awake and
            // needs Awake to have run.
            spriteRenderers = GetComponentsInChildren<UnifiedRenderer>();
        }

        public void SetTintColor(Color color)
        {
            foreach (var sprite in spriteRenderers)
            {
                sprite.Color = color;
            }
        }

        public virtual void SetSpell(SpellDefinition spellDefinition, Func<Sprite> backgroundSelector = null)
        {
            ManaDefinition mana = spellDefinition.ManaType;

            spellIcon.Sprite = spellDefinition.Visuals.Icon;

            if (spellDefinition.Visuals.IconMaterial != null)
            {
                spellIcon.Material = spellDefinition.Visuals.IconMaterial;
            }
            else
            {
                spellIcon.SetDefaultMaterial();
            }

            // Uses the selector's sprite when a selector is given and returns one, otherwise the
            // mana type's card background.
            cardBackground.Sprite = backgroundSelector?.Invoke() ?? mana.SpellCardBackground;
            
            categoryIcon.Sprite = spellDefinition.Category.CardIcon;
            spellRaritySocket.Sprite = spellDefinition.Category.SpellCardRaritySocket;
            // The first ring colour entry of the mana type that matches the spell's category
            // overrides the mana type's default ring colour.
            SpellRingColorEntry ringColorEntry =
                Array.Find(mana.RingColorEntries, (entry) => entry.Category == spellDefinition.Category);

            if (ringColorEntry != null)
            {
                spellIconRing.Color = ringColorEntry.Color;
            }
            else
            {
                spellIconRing.Color = spellDefinition.ManaType.SpellIconRingColor;
            }
        }
        
        public void ShowCategoryEffect(Transform categoryEffect)
        {
            // Clears the icon's old children before adding the new effect. Parenting with
            // worldPositionStays false keeps the effect's local transform relative to the icon.
            categoryIcon.transform.DestroyChildren();
            categoryEffect.SetParent(categoryIcon.transform, false);
        }

        public void SetCategoryGemVisible(bool isVisible)
        {
            (categoryIcon as Component).gameObject.SetActive(isVisible);
            (spellRaritySocket as Component).gameObject.SetActive(isVisible);
        }
    }
}
