/*
 * One entry in the area-unlock dialog, showing a feature unlock's icon and its localized
 * description; AreaUnlockDialog activates it and calls Set, or deactivates it when unused.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AreaUnlock
{
    public class FeatureUnlockCell : MonoBehaviour
    {
        [SerializeField]
        private Image icon;
        [SerializeField]
        private LocalizedTextComponent descTxt;

        public void Set(FeatureUnlockDesc data)
        {
            icon.sprite = data.Icon;
            descTxt.SetText(new LocalizedText(data.Description));
        }
    }
}
