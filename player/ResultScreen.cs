// The start: stands in for the device's screen where a match's intro and its result draw on it (not
// dialogs of their own: the intro is the match loading's view, the result's steps are widgets inside
// the result dialog). Once it has settled for a moment after a change, it prints:
// - "Match intro:" and the intro view's path, with its texts (each player's panel: name, level,
//   guild) and the heroes its anchors hold;
// - "Result:" and the result widget's path, with each step that shows (a part driven by an animator:
//   its state with the bools its code set, or those bools, while its IsVisible is not off and it is
//   out of its Hidden state), the texts shown outside the hidden steps (a count once it has settled),
//   and the heroes its anchors hold;
// - the same of the rewards dialog's intro ("Reward intro:") and reward widget ("Reward:"), and the
//   quest dialog's support bonus ("Quest bonus:", its text).
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using UnityEngine;

public sealed class ResultScreen : MonoBehaviour
{
    // Frames a screen keeps unchanged before it is printed.
    private const int SettleFrames = 5;
    private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // What each screen last printed, and what it shows now with the frames it has shown it.
    private readonly Dictionary<Component, string> printed = new Dictionary<Component, string>();
    private readonly Dictionary<Component, KeyValuePair<string, int>> showing = new Dictionary<Component, KeyValuePair<string, int>>();

    /// <summary>Watches the screen for the rest of the run.</summary>
    public static void Watch()
    {
        GameObject screen = new GameObject("ResultScreen");
        DontDestroyOnLoad(screen);
        screen.AddComponent<ResultScreen>();
    }

    private void Update()
    {
        foreach (Component gone in new List<Component>(showing.Keys))
        {
            if (gone == null)
            {
                showing.Remove(gone);
                printed.Remove(gone);
            }
        }
        foreach (BasePvPMatchIntroView intro in FindObjectsOfType<BasePvPMatchIntroView>())
        {
            Settle(intro, "Match intro: ", Lines(intro.transform, new HashSet<Transform>()));
        }
        foreach (MatchResultWidget result in FindObjectsOfType<MatchResultWidget>())
        {
            Settle(result, "Result: ", Steps(result));
        }
        foreach (RewardIntro intro in FindObjectsOfType<RewardIntro>())
        {
            Settle(intro, "Reward intro: ", Steps(intro));
        }
        foreach (RewardWidget reward in FindObjectsOfType<RewardWidget>())
        {
            Settle(reward, "Reward: ", Steps(reward));
        }
        foreach (QuestSupportBonusWidget bonus in FindObjectsOfType<QuestSupportBonusWidget>())
        {
            Settle(bonus, "Quest bonus: ", Lines(bonus.transform, new HashSet<Transform>()));
        }
    }

    private void Settle(Component screen, string header, List<string> lines)
    {
        string now = string.Join("\n", lines);
        KeyValuePair<string, int> before;
        int frames = showing.TryGetValue(screen, out before) && before.Key == now ? before.Value + 1 : 0;
        showing[screen] = new KeyValuePair<string, int>(now, frames);
        string last;
        if (frames == SettleFrames && lines.Count > 0 && (!printed.TryGetValue(screen, out last) || last != now))
        {
            printed[screen] = now;
            Console.WriteLine(header + Taps.PathOf(screen.transform));
            lines.ForEach(line => Console.WriteLine("  " + line));
        }
    }

    /// <summary>Each animated part that shows outside the hidden ones (its state or the bools set on it), then the texts and heroes outside them.</summary>
    private static List<string> Steps(Component result)
    {
        List<string> steps = new List<string>();
        HashSet<Transform> hidden = new HashSet<Transform>();
        // An animator two parts drive (a widget and the dispatcher of its state events) is one step.
        HashSet<Animator> seen = new HashSet<Animator>();
        foreach (Component part in result.GetComponentsInChildren<Component>(false))
        {
            Animator animator = AnimatorOf(part);
            if (animator == null || !seen.Add(animator))
            {
                continue;
            }
            string shows = Shows(animator);
            if (shows == null || Under(part.transform, hidden))
            {
                hidden.Add(part.transform);
            }
            else
            {
                string name = Relative(result.transform, part.transform);
                steps.Add("shows: " + (name.Length > 0 ? name + " " : "") + "(" + shows + ")");
            }
        }
        steps.AddRange(Lines(result.transform, hidden));
        return steps;
    }

    /// <summary>The texts and heroes under the root, outside the hidden parts.</summary>
    private static List<string> Lines(Transform root, HashSet<Transform> hidden)
    {
        List<string> lines = new List<string>();
        foreach (TMPro.TMP_Text text in root.GetComponentsInChildren<TMPro.TMP_Text>(false))
        {
            LocalizedTextComponent label = text.GetComponent<LocalizedTextComponent>();
            object localized = label == null ? null : typeof(LocalizedTextComponent).GetField("localizedText", Instance).GetValue(label);
            if (localized != null && !Under(text.transform, hidden))
            {
                lines.Add("text: " + Relative(root, text.transform) + ": " + Taps.Describe(localized));
            }
        }
        foreach (HeroAnchor anchor in root.GetComponentsInChildren<HeroAnchor>(false))
        {
            if (anchor.HasHero && !Under(anchor.transform, hidden))
            {
                lines.Add("hero: " + Relative(root, anchor.transform) + ": " + anchor.HeroView.name.Replace("(Clone)", ""));
            }
        }
        return lines;
    }

    /// <summary>The animator a part of the game drives (its serialized Animator field), if any.</summary>
    private static Animator AnimatorOf(Component part)
    {
        if (part == null || part is Animator || part.GetType().Assembly != typeof(MatchResultWidget).Assembly)
        {
            return null;
        }
        for (Type t = part.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(Instance | BindingFlags.DeclaredOnly))
            {
                if (field.FieldType == typeof(Animator))
                {
                    return field.GetValue(part) as Animator;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// What the animator shows: its controller's state with the bools its code set on (a new stage),
    /// else those bools; null when it is hidden (IsVisible set off, its Hidden state, or nothing set).
    /// </summary>
    private static string Shows(Animator animator)
    {
        List<string> on = new List<string>();
        bool visibility = false;
        foreach (AnimatorControllerParameter parameter in animator.parameters)
        {
            if (parameter.type == AnimatorControllerParameterType.Bool)
            {
                visibility |= parameter.name == "IsVisible";
                if (animator.GetBool(parameter.name))
                {
                    on.Add(parameter.name);
                }
            }
        }
        if (visibility && !on.Contains("IsVisible"))
        {
            return null;
        }
        if (animator.runtimeAnimatorController != null && animator.isActiveAndEnabled)
        {
            string state = StateName(animator.GetCurrentAnimatorStateInfo(0).shortNameHash);
            on.Remove("IsVisible");
            return state == "Hidden" ? null : on.Count > 0 ? state + ": " + string.Join(", ", on) : state;
        }
        return on.Count > 0 ? string.Join(", ", on) : null;
    }

    /// <summary>A state's name from its hash, as the engine stand-in hashed it.</summary>
    private static string StateName(int hash)
    {
        Dictionary<int, string> names = (Dictionary<int, string>)typeof(Animator).GetField("s_Names", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        lock (names)
        {
            string name;
            return names.TryGetValue(hash, out name) ? name : hash.ToString();
        }
    }

    private static bool Under(Transform t, HashSet<Transform> parts)
    {
        for (; t != null; t = t.parent)
        {
            if (parts.Contains(t))
            {
                return true;
            }
        }
        return false;
    }

    private static string Relative(Transform root, Transform t)
    {
        string path = Taps.PathOf(t);
        string rootPath = Taps.PathOf(root);
        return path == rootPath ? "" : path.Substring(rootPath.Length + 1);
    }
}
