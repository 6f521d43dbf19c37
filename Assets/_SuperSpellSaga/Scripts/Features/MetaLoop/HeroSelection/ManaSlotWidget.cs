/*
 * Displays one mana slot in hero selection. SetVisible toggles the slot's visuals object, and
 * SetManaType swaps the icon sprite to the given definition's colored icon. The two calls are
 * independent, so a hidden slot can still receive a type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroSelection
{
    public class ManaSlotWidget : MonoBehaviour
    {
        [SerializeField]
        private GameObject visuals;

        [SerializeField]
        private Image manaIcon;

        //--------------------------------------------------------------------------
        public void SetVisible(bool isVisible)
        {
            visuals.SetActive(isVisible);
        }
        
        //--------------------------------------------------------------------------
        public void SetManaType(ManaDefinition manaType)
        {
            manaIcon.sprite = manaType.ColoredIcon;
        }
    }
}
