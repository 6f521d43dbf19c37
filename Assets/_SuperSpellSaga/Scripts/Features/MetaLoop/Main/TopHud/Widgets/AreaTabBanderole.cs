/*
 * A banderole variant that shows an area's name and its number, where the number is the map
 * progress service's index for the area's Id.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets
{
    public class AreaTabBanderole : TabBanderole
    {
        [SerializeField] private LocalizedTextComponent areaNumberTxt;
        [SerializeField] private LocalizedTextComponent areaNameTxt;

        public void SetText(AreaDefinition area)
        {
            // area.Id is cast to int for the lookup, and the result fills the map_area_number
            // text, so the number shown is that index and not the Id.
            var areaIndex = GlobalContext.GetService<LocalPlayer.Services.MapProgressService>().GetAreaIndex((int)area.Id);
            SetText(new LocalizedText(area.AreaName), areaIndex);
        }

        public void SetText(ILocalizedText areaName, int areaNumber)
        {
            areaNameTxt.SetText(areaName);
            areaNumberTxt.SetText(new LocalizedText("map_area_number", areaNumber));
        }
    }
}
