// The start: stands in for the device's screen where the tutorial draws on it. A tutorial's dialogue
// panel (DialogueTutorialPanelScript) and hint panel (TutorialUIPanelScript) show localization keys:
// each line that comes up is printed with its key and the path of what a tap on the panel is (the
// panel's click area). A grid path the tutorial shows (ShowGridPathSignal) is printed as the swipe
// line over the user's cards at those cells (Taps: paths joined by " > "), or the empty cell's
// coordinates where no card is.
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

public sealed class TutorialScreen : MonoBehaviour
{
    // What each shown panel last printed.
    private readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();

    /// <summary>Watches the screen for the rest of the run.</summary>
    public static void Watch()
    {
        GameObject screen = new GameObject("TutorialScreen");
        DontDestroyOnLoad(screen);
        screen.AddComponent<TutorialScreen>();
        GlobalContext.GetSignal<ShowGridPathSignal>().AddListener(PrintPath);
    }

    private void Update()
    {
        foreach (Component gone in new List<Component>(shown.Keys))
        {
            if (gone == null)
            {
                shown.Remove(gone);
            }
        }
        foreach (DialogueTutorialPanelScript panel in FindObjectsOfType<DialogueTutorialPanelScript>())
        {
            Print(panel, "Tutorial dialogue: " + Key(panel.DialogTxt) + " (" + Key(Field<LocalizedTextComponent>(panel, "characterNameTxt")) + ")");
        }
        foreach (TutorialUIPanelScript panel in FindObjectsOfType<TutorialUIPanelScript>())
        {
            string title = Field<RectTransform>(panel, "titlePanel").gameObject.activeSelf ? Key(Field<LocalizedTextComponent>(panel, "headlineText")) : "-";
            string text = Field<RectTransform>(panel, "infoPanel").gameObject.activeSelf ? Key(Field<LocalizedTextComponent>(panel, "textText")) : "-";
            Print(panel, "Tutorial hint: " + title + " / " + text);
        }
    }

    private void Print(Component panel, string line)
    {
        string before;
        if (shown.TryGetValue(panel, out before) && before == line)
        {
            return;
        }
        shown[panel] = line;
        Console.WriteLine(line);
        foreach (Button button in panel.GetComponentsInChildren<Button>())
        {
            Console.WriteLine("  tap: " + Taps.PathOf(button.transform));
        }
    }

    private static void PrintPath(GridPathAnimationVO path)
    {
        IGridModel model = GlobalContext.GetModel<IGridModel>();
        SuperSpellPlayer user = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
        IGameGrid grid = model.GetGrid(user);
        List<string> cells = new List<string>();
        foreach (GridCoordinates cell in path.Coordinates)
        {
            IGridEntry entry = grid.GetEntry(cell);
            AGridEntryVisualizer visual = entry == null ? null : model.GridProjector.GetGrid(user).GetEntryVisualizer(entry);
            cells.Add(visual != null ? Taps.PathOf(visual.transform) : "(" + cell.X + "," + cell.Y + " empty)");
        }
        Console.WriteLine("Tutorial grid path: " + string.Join(" > ", cells));
    }

    /// <summary>The key of the text the label was given (the label's own key where none was).</summary>
    private static string Key(LocalizedTextComponent text)
    {
        object given = text == null ? null : Field<object>(text, "localizedText");
        string key = given is LocalizedText ? Field<string>(given, "key") : text == null ? null : text.Key;
        return string.IsNullOrEmpty(key) ? "-" : key;
    }

    private static T Field<T>(object owner, string name) where T : class
    {
        return owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner) as T;
    }
}
