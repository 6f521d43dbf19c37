/*
 * Displays a hero's rank number in the hero selection UI. SetRankingValue wraps the integer in a
 * localized number and sets it on the rank text component, replacing any earlier value.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroSelection
{
    public class HeroRankWidget : AWidget
    {
        [SerializeField]
        private LocalizedTextComponent rankTxt;
        
        //--------------------------------------------------------------------------
        public void SetRankingValue(int rankingValue)
        {
            rankTxt.SetText(new LocalizedNumber(rankingValue));
        }
    }
}
