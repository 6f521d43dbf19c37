/*
 * Lets a developer drive a MapProgressResultWidget by hand from editor-exposed commands. Show
 * takes the hero from the global game state and hands the widget the map data, the optional
 * rank-up data and the old and new point totals before showing it. Hide hides it, and each
 * completion is logged to the console. Pointer presses on this object go to the widget's click
 * handler.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using Assets._SuperSpellSaga.Scripts.Features.Debugging;
using Packages.Syrarel.Runtime.Attributes;
using ExposeToEditorAttribute = Packages.Syrarel.Runtime.Attributes.ExposeToEditorAttribute;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class MapProgressResultDebugger : BaseDebugger, IPointerDownHandler
    {
        public MapProgressResultWidget widget;
        public int oldPoints;
        public int newPoints = 5;

        public MapProgressResultWidget.MapProgressData mapProgressData;
        public MapProgressResultWidget.HeroRankUpData heroRankUpData;

        /// <summary>
        /// Decides whether heroRankUpData reaches the widget. When this is off, null is passed in
        /// its place.
        /// </summary>
        public bool IncludeRankUp;

        [ExposeToEditor("Show widget")]
        private void ShowWidget()
        {
            // This overwrites any Hero set in the inspector, so Show needs a running game state
            // with a loaded user and an active hero.
            mapProgressData.Hero =  GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero;
            // With the defaults, points go from 0 to 5. Rank-up data is replaced by null unless
            // IncludeRankUp is set.
            widget.SetData(mapProgressData, IncludeRankUp ? heroRankUpData : null, oldPoints, newPoints);
            widget.Show(OnWidgetShown);
        }

        [ExposeToEditor("Hide widget")]
        private void HideWidget()
        {
            widget.Hide(OnWidgetHidden);
        }

        private void OnWidgetHidden()
        {
            Debug.Log("WIDGET HIDDEN!");
        }

        private void OnWidgetShown()
        {
            Debug.Log("WIDGET SHOWN!");
        }

        /// <inheritdoc />
        public void OnPointerDown(PointerEventData eventData)
        {
            widget.OnClicked();
        }
    }
}
