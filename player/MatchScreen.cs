// The start: stands in for the device's screen where the match's own views draw on it (the match UI's
// per-player views, the grid's views, the tutorial controller's grid path). What they show is printed
// as it changes, each with its path: a text as its key and arguments, or the name or number it shows;
// a pop-up, hint, mana drop or grid path while it plays ("shows"); a bar's fill in quarters once it has
// come to rest (the mana level's as the slices it fills, one a point of the level). "Match view gone:"
// follows once it shows no more. A view whose animator was told it is not visible (IsVisible false)
// shows nothing. The match input shows until its canvas group hides it. Taps hands it each frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Components;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.UI.impl;

public static class MatchScreen
{
    // A bar is printed once it has held for this many frames (a tween or a timer moves it on).
    private const int RestFrames = 12;
    private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
    private static readonly int IsVisible = Animator.StringToHash("IsVisible");
    private static readonly int ShowState = Animator.StringToHash("Show");

    // What each view showed at the last look, and for how many frames; what was printed.
    private static Dictionary<string, KeyValuePair<string, int>> looked = new Dictionary<string, KeyValuePair<string, int>>();
    private static readonly Dictionary<string, string> printed = new Dictionary<string, string>();
    // The lines that are bars.
    private static readonly HashSet<string> bars = new HashSet<string>();

    /// <summary>Prints what the match's views show that has changed; called after each frame.</summary>
    public static void Print()
    {
        HashSet<string> roots = new HashSet<string>();
        Dictionary<string, string> now = Look(roots);
        Dictionary<string, KeyValuePair<string, int>> held = new Dictionary<string, KeyValuePair<string, int>>();
        foreach (KeyValuePair<string, string> line in now)
        {
            KeyValuePair<string, int> before;
            int frames = looked.TryGetValue(line.Key, out before) && before.Key == line.Value ? before.Value + 1 : 0;
            held[line.Key] = new KeyValuePair<string, int>(line.Value, frames);
            string shown;
            if ((frames >= RestFrames || !bars.Contains(line.Key)) && (!printed.TryGetValue(line.Key, out shown) || shown != line.Value))
            {
                printed[line.Key] = line.Value;
                Console.WriteLine("Match view: " + line.Key + ": " + line.Value);
            }
        }
        foreach (string path in new List<string>(printed.Keys))
        {
            if (!now.ContainsKey(path))
            {
                printed.Remove(path);
                // A view that went with its scene (the match over) is not reported gone.
                if (roots.Contains(path.Split('/')[0]))
                {
                    Console.WriteLine("Match view gone: " + path);
                }
            }
        }
        looked = held;
    }

    /// <summary>What the views show now, by path, under the roots that hold them.</summary>
    private static Dictionary<string, string> Look(HashSet<string> rootNames)
    {
        Dictionary<string, string> now = new Dictionary<string, string>();
        HashSet<Transform> roots = new HashSet<Transform>();
        foreach (Component view in UnityEngine.Object.FindObjectsOfType<IngameUIController>())
        {
            roots.Add(view.transform.root);
        }
        foreach (Component view in UnityEngine.Object.FindObjectsOfType<InvalidCastStartVisualizer>())
        {
            roots.Add(view.transform.root);
        }
        foreach (Transform root in roots)
        {
            rootNames.Add(root.name);
            foreach (TMPro.TMP_Text text in root.GetComponentsInChildren<TMPro.TMP_Text>(false))
            {
                LocalizedTextComponent label = text.GetComponent<LocalizedTextComponent>();
                object localized = label == null ? null : typeof(LocalizedTextComponent).GetField("localizedText", Private).GetValue(label)
                    ?? (string.IsNullOrEmpty(label.Key) ? null : new LocalizedText(label.Key));
                string shown = localized != null ? Taps.Describe(localized) : text.text;
                Add(now, text, string.IsNullOrEmpty(shown) ? null : shown);
            }
            foreach (ManaLevelProgressBar bar in root.GetComponentsInChildren<ManaLevelProgressBar>(false))
            {
                ProgressBar fill = Field<AnimatedProgressBarComponent>(bar, "progressBar").GetComponentInChildren<ProgressBar>(true);
                int slices = Field<Transform>(bar, "sliceContainer").childCount;
                Bar(now, bar, Mathf.RoundToInt(Mathf.Clamp01(fill.Progress) * slices) + " of " + slices + " slices");
            }
            foreach (ProgressBar bar in root.GetComponentsInChildren<ProgressBar>(false))
            {
                if (bar.GetComponentInParent<ManaLevelProgressBar>() == null)
                {
                    Bar(now, bar, Percent(bar.Progress));
                }
            }
            foreach (Healthbar bar in root.GetComponentsInChildren<Healthbar>(false))
            {
                Bar(now, bar, Percent(Field<Image>(bar, "valueBar").fillAmount));
            }
            foreach (CastBarPanel panel in root.GetComponentsInChildren<CastBarPanel>(false))
            {
                float width = Field<RectTransform>(panel, "castBarContainer").rect.width;
                Bar(now, panel, width > 0f ? Percent(Field<RectTransform>(panel, "castBar").sizeDelta.x / width) : null);
            }
            foreach (Component popUp in root.GetComponentsInChildren<LevelUpPopUp>(false))
            {
                Add(now, popUp, Plays(Field<Animator>(popUp, "animator")) ? "shows" : null);
            }
            foreach (Component popUp in root.GetComponentsInChildren<BlockFeedbackPopUp>(false))
            {
                Add(now, popUp, Plays(Field<Animator>(popUp, "animator")) ? "shows" : null);
            }
            foreach (Component shown in root.GetComponentsInChildren<InvalidCastStartHintWidget>(false))
            {
                Add(now, shown, "shows");
            }
            foreach (Component shown in root.GetComponentsInChildren<ManaDropProjector>(false))
            {
                Add(now, shown, "shows");
            }
        }
        foreach (MatchInputUIController input in UnityEngine.Object.FindObjectsOfType<MatchInputUIController>())
        {
            rootNames.Add(input.transform.root.name);
            Add(now, input, Field<CanvasGroup>(input, "canvasGroup").alpha > 0f ? "shows" : null);
        }
        // The tutorial's grid path (its dialogues and hints print as the tutorial's own).
        foreach (TutorialGridPathVisualizer path in UnityEngine.Object.FindObjectsOfType<TutorialGridPathVisualizer>())
        {
            rootNames.Add(path.transform.root.name);
            Add(now, path, Field<GameObject>(path, "visuals").activeInHierarchy ? "shows" : null);
        }
        return now;
    }

    /// <summary>The view's line, unless it shows nothing or its animator keeps it from showing.</summary>
    private static void Add(Dictionary<string, string> now, Component view, string shown)
    {
        for (Transform t = view.transform; t != null && shown != null; t = t.parent)
        {
            Animator animator = t.GetComponent<Animator>();
            if (animator != null && Array.Exists(animator.parameters, p => Animator.StringToHash(p.name) == IsVisible) && !animator.GetBool(IsVisible))
            {
                return;
            }
        }
        string path = Taps.PathOf(view.transform);
        if (shown != null && !now.ContainsKey(path))
        {
            now[path] = shown;
        }
    }

    private static void Bar(Dictionary<string, string> now, Component view, string shown)
    {
        Add(now, view, shown);
        bars.Add(Taps.PathOf(view.transform));
    }

    /// <summary>Whether the pop-up's animator plays its show state.</summary>
    private static bool Plays(Animator animator)
    {
        return animator != null && animator.isActiveAndEnabled && animator.GetCurrentAnimatorStateInfo(0).shortNameHash == ShowState;
    }

    private static string Percent(float fill)
    {
        return Mathf.RoundToInt(Mathf.Clamp01(fill) * 4f) * 25 + "%";
    }

    /// <summary>The object's field of that name, its own or a base type's (null where it has none).</summary>
    internal static T Field<T>(object owner, string name) where T : class
    {
        for (Type t = owner.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, Private);
            if (field != null)
            {
                return field.GetValue(owner) as T;
            }
        }
        return null;
    }
}
