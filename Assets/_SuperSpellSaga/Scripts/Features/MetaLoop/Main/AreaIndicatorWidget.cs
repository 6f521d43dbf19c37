/*
 * Shows an area's name and number. The number is the map progress service's index for the area's
 * id, cast to int, and passed as an argument to the map_area_number localization key. The name is
 * localized from the area's name key.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main
{
    public class AreaIndicatorWidget : AWidget
    {
        [SerializeField] private LocalizedTextComponent areaNameTxt;
        [SerializeField] private LocalizedTextComponent areaNumberTxt;

        public void SetArea(AreaDefinition area)
        {
            int areaNumber = GlobalContext.GetService<MapProgressService>().GetAreaIndex((int)area.Id);

            areaNumberTxt.SetText(new LocalizedText("map_area_number", areaNumber));
            areaNameTxt.SetText(new LocalizedText(area.AreaName));
        }
    }
}
