/*
 * Lets a developer drive a ChestResultWidget by hand from editor-exposed commands. Show pushes the
 * serialized chestData into the widget and then shows it. Hide hides it. Each completion is logged
 * to the console. Pointer presses on this object are passed on to the widget's click handler.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using Assets._SuperSpellSaga.Scripts.Features.Debugging;
using Assets.Prefabed.Runtime;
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
    public class ChestResultDebugger : BaseDebugger, IPointerDownHandler
    {
        public ChestResultWidget widget;
        public ChestResultWidget.ChestData chestData;

        [ExposeToEditor("Show widget")]
        private void ShowWidget()
        {
            // The data is set before showing, so the widget appears with the chestData values
            // currently set in the inspector.
            widget.SetData(chestData);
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
            // Unity only calls this when an EventSystem delivers pointer events to this object.
            // Each press is forwarded whether or not the widget is currently shown.
            widget.OnClicked();
        }
    }
}
