/*
 * Shows one spell's icon in a hero-selection slot, and shows or hides the whole slot.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroSelection
{
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
    using UnityEngine;
    using UnityEngine.UI;

    public class HeroSpellSlotWidget : MonoBehaviour
    {
        [SerializeField]
        private Image spellIcon;

        public void SetSpell(SpellDefinition spell)
        {
            // The spell must not be null, and its visuals must be set, or this line throws.
            this.spellIcon.sprite = spell.Visuals.Icon;
        }

        public void SetVisible(bool isVisible)
        {
            // Turns this whole object on or off, along with its children.
            this.gameObject.SetActive(isVisible);
        }
    }
}
