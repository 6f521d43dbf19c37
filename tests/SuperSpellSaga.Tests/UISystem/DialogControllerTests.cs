/*
 * Builds a dialog controller with overlay, activity-indicator and pop-up dialogs as child objects
 * of one root, and checks how it reacts to the global open, close, close-current and back-button
 * signals. The constructor installs a named game context whose config binds a
 * DialogControllerService, wires private serialized fields through reflection while the root is
 * inactive, then activates it and runs one frame. Each test sees the dialogs' open, visible and
 * foreground state and the controller's foreground dialog. Dispose destroys the scene objects and
 * uninstalls the context, so every test starts from a fresh context and scene.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Configs.impl;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SuperSpellSaga.Tests.UISystem
{
    /// <summary>
    /// A dialog controller with the game's overlay, activity and pop-up dialogs as scene children,
    /// driven through the open/close signals as the game drives it.
    /// </summary>
    [Collection("GlobalContext")]
    public class DialogControllerTests : IDisposable
    {
        /// <summary>
        /// Used both to install the context and to uninstall it by name in Dispose, so the two must
        /// match.
        /// </summary>
        private const string ContextName = "Test.UISystem";

        private readonly DialogController controller;
        private readonly OverlayDialog overlay;
        private readonly ActivityIndicatorDialog activity;
        private readonly PopupDialog popup;
        private readonly PopUpButton buttonPrefab;

        public DialogControllerTests()
        {
            GlobalContext.InstallContext(new GameContext(ContextName, new UiServicesConfig()));

            var root = new GameObject("Dialogs");
            // Components added to an inactive GameObject don't get Awake or OnEnable, so the
            // controller and dialogs initialize only after every field below is set and the root
            // is activated.
            root.SetActive(false);
            controller = root.AddComponent<DialogController>();
            // The preload list is given an empty list rather than left unset.
            SetField(controller, "dialogsToPreload", new List<ADialog>());
            overlay = AddDialog<OverlayDialog>(root, false);
            // Only the activity indicator is fullscreen, which is what lets it hide the overlay in
            // the fullscreen test.
            activity = AddDialog<ActivityIndicatorDialog>(root, true);
            popup = AddDialog<PopupDialog>(root, false);
            SetField(popup, "headerTxt", AddText(popup.gameObject, "Header"));
            SetField(popup, "messageTxt", AddText(popup.gameObject, "Message"));
            // The pop-up's own transform holds its buttons, so spawned buttons become its children
            // and GetComponentsInChildren finds them.
            SetField(popup, "buttonContainer", popup.transform);
            // The prefab is a separate root object, not under the dialogs root, so Dispose must
            // destroy it on its own.
            buttonPrefab = CreateButtonPrefab();
            SetField(popup, "buttonPrefab", buttonPrefab);
            root.SetActive(true);
            Engine.Frame();
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(controller.gameObject);
            UnityEngine.Object.DestroyImmediate(buttonPrefab.gameObject);
            GlobalContext.UninstallContext(ContextName);
        }

        [Fact]
        public void OpenDialogSignalOpensTheDialogInFront()
        {
            var opened = new List<Type>();
            // Kept in a variable so the very same delegate instance can be removed from the global
            // signal.
            Action<Type> onOpened = opened.Add;
            GlobalContext.GetSignal<DialogOpenedSignal>().AddListener(onOpened);

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<OverlayDialog>();

            // The listener is removed before the asserts so a failing assert can't leave it
            // attached to the shared signal.
            GlobalContext.GetSignal<DialogOpenedSignal>().RemoveListener(onOpened);
            Assert.Same(overlay, controller.GetForegroundDialog());
            Assert.True(overlay.IsOpen && overlay.IsVisible && overlay.IsForeground);
            Assert.Equal(new[] { typeof(OverlayDialog) }, opened);
        }

        [Fact]
        public void ClosingTheFrontDialogBringsBackTheOneBelow()
        {
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<OverlayDialog>();
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<ActivityIndicatorDialog>();
            // Opening the activity indicator on top takes the foreground away from the overlay.
            Assert.False(overlay.IsForeground);

            GlobalContext.GetSignal<CloseDialogSignal>().Dispatch<ActivityIndicatorDialog>();

            Assert.False(activity.IsOpen);
            Assert.Same(overlay, controller.GetForegroundDialog());
            Assert.True(overlay.IsForeground && overlay.IsVisible);
        }

        [Fact]
        public void AFullscreenDialogHidesTheDialogsBelowUntilItCloses()
        {
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<OverlayDialog>();
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<ActivityIndicatorDialog>();
            // The activity indicator was made fullscreen in the constructor, so the overlay below
            // it is hidden while it is open.
            Assert.False(overlay.IsVisible);

            // Closes whichever dialog is in front, here the activity indicator, without naming its
            // type.
            GlobalContext.GetSignal<CloseCurrentDialogSignal>().Dispatch();

            Assert.True(overlay.IsVisible);
        }

        [Fact]
        public void PopupButtonClosesThePopupThenRunsItsCallback()
        {
            // Starts true, so the final assert passes only if the callback actually ran and saw
            // the pop-up already closed.
            var wasOpenDuringCallback = true;
            var context = new PopUpDialogContext { HeaderText = new FixedLocalizedText("Header") };
            context.AddButton(new FixedLocalizedText("Ok"), () => wasOpenDuringCallback = popup.IsOpen);
            context.AddButton(new FixedLocalizedText("Cancel"));
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);

            PopUpButton[] buttons = popup.GetComponentsInChildren<PopUpButton>();
            // Labels come back in the order the buttons were added to the context.
            Assert.Equal(new[] { "Ok", "Cancel" }, Array.ConvertAll(buttons, b => b.GetComponent<TMP_Text>().text));
            Assert.Equal("Header", ((LocalizedTextComponent)GetField(popup, "headerTxt")).TextComponent.text);
            Click(buttons[0]);

            Assert.False(popup.IsOpen);
            Assert.False(wasOpenDuringCallback);
        }

        [Fact]
        public void PopupThatDoesNotCloseAutomaticallyStaysOpenAfterAClick()
        {
            var clicks = 0;
            var context = new PopUpDialogContext { CloseAutomatically = false };
            context.AddButton(new FixedLocalizedText("Quit"), () => clicks++);
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);

            Click(popup.GetComponentInChildren<PopUpButton>());

            Assert.Equal(1, clicks);
            Assert.True(popup.IsOpen);
        }

        [Fact]
        public void BackButtonClosesThePopupOnlyWhenTheContextAllowsIt()
        {
            // The second dispatch reopens the pop-up with a default context, so this test also
            // depends on the default allowing the back button.
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(new PopUpDialogContext { AllowBackButton = false });
            GlobalContext.GetSignal<BackButtonPressedSignal>().Dispatch();
            Assert.True(popup.IsOpen);

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(new PopUpDialogContext());
            GlobalContext.GetSignal<BackButtonPressedSignal>().Dispatch();
            Assert.False(popup.IsOpen);
        }

        [Fact]
        public void AContextAloneOpensTheDialogNamedAfterIt()
        {
            var context = new PopUpDialogContext();

            // No dialog type is given; the pop-up dialog is chosen from the context's type alone.
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch(context);

            Assert.Same(popup, controller.GetForegroundDialog());
            Assert.True(popup.IsOpen);
        }

        /// <summary>
        /// Each dialog gets a RectTransform, is parented without keeping world position, is named
        /// after its type, and has its private fullscreen flag set by reflection.
        /// </summary>
        private static T AddDialog<T>(GameObject root, bool isFullscreen) where T : ADialog
        {
            var child = new GameObject(typeof(T).Name);
            child.AddComponent<RectTransform>();
            child.transform.SetParent(root.transform, false);
            var dialog = child.AddComponent<T>();
            SetField(dialog, "isFullscreen", isFullscreen);
            return dialog;
        }

        private static LocalizedTextComponent AddText(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.AddComponent<TextMeshProUGUI>();
            return go.AddComponent<LocalizedTextComponent>();
        }

        /// <summary>
        /// Created inactive so its components don't initialize on their own; its label and button
        /// fields are wired by reflection for the pop-up to spawn buttons from.
        /// </summary>
        private static PopUpButton CreateButtonPrefab()
        {
            var go = new GameObject("PopUpButton");
            go.SetActive(false);
            go.AddComponent<TextMeshProUGUI>();
            var label = go.AddComponent<LocalizedTextComponent>();
            var button = go.AddComponent<Button>();
            var popUpButton = go.AddComponent<PopUpButton>();
            SetField(popUpButton, "labelTxt", label);
            SetField(popUpButton, "button", button);
            return popUpButton;
        }

        /// <summary>
        /// Invokes the button's onClick listeners directly, standing in for a press without any
        /// input or event system.
        /// </summary>
        private static void Click(PopUpButton button)
        {
            ((Button)GetField(button, "button")).onClick.Invoke();
        }

        private static object GetField(object target, string name)
        {
            return FindField(target.GetType(), name).GetValue(target);
        }

        private static void SetField(object target, string name, object value)
        {
            FindField(target.GetType(), name).SetValue(target, value);
        }

        /// <summary>
        /// Walks from the given type up through BaseType, looking only at fields declared on each
        /// class, because GetField with NonPublic does not return private fields declared on a base
        /// class; a private field on a base dialog class is therefore found when searching from the
        /// derived dialog type.
        /// </summary>
        private static FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var field = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field;
                }
            }
            // Reached only when no class in the chain declares the name, so a renamed field stops
            // the test setup with a clear error instead of a null.
            throw new MissingFieldException(type.Name, name);
        }

        /// <summary>
        /// The config handed to the installed game context; its only binding is a new
        /// DialogControllerService instance.
        /// </summary>
        private class UiServicesConfig : IConfigEntry
        {
            public void Bind(IBinder binder)
            {
                binder.BindService(new DialogControllerService());
            }
        }
    }
}
