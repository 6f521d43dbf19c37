using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking
{
    /// <summary>
    /// Cell renderer displaying an arena from a list of arenas.
    /// </summary>
    public class ArenaCellRenderer : ListCellRenderer<MatchSetupDialog.ArenaEntry>
    {
        /// <summary>
        /// A callable action from a parent object referencing this cell renderer. Will be called when the cell is clicked.
        /// Due to the classing allocation of cell renderers, this field is public.
        /// </summary>
        public Action ClickCallback { get; set; }

        [SerializeField]
        private LocalizedTextComponent nameTxt;
        [SerializeField]
        private LocalizedTextComponent titleTxt;
        [SerializeField]
        private Button button;

        private void Awake()
        {
            button.onClick.AddListener(OnClick);
        }

        public override void OnDataApplied()
        {
            base.OnDataApplied();

            // Shows the index as given, e.g. ArenaIndex 3 reads "Arena 3"; both texts are fixed
            // and not localized.
            titleTxt.SetText(new FixedLocalizedText("Arena " + CellData.ArenaIndex));
            nameTxt.SetText(new FixedLocalizedText(CellData.ArenaName));
        }

        private void OnClick()
        {
            // TryInvoke is used because ClickCallback may still be unset when the cell is clicked.
            ClickCallback.TryInvoke();
        }
    }
}
