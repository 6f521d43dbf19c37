/*
 * Declares a widget that has an area map field and a SetMap method. SetMap takes a map and leaves
 * the widget unchanged.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World {
    public class NewAreaMapWidget : AWidget {
        private AreaMap areaMap;
        
        public void SetMap(AreaMap map) {
        }
        
    }
}
