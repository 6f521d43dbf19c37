// The start: stands in for the device's screen where the menu draws outside its dialogs. The map's
// world: each slot's reward widget (its kind and its animator's state) and each ranked hero's player
// (rank, name, score); the top bar's banner (the area's or a title, shown or hidden); a reward intro's
// spellbook (its animator's state while it shows); each popup (an info, a tooltip) and the request
// overlay's activity indicator as they show and hide. Each is printed when it comes up or changes; so
// is the game's state (Loading, MainMenu, Match).
using System.Collections.Generic;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

public sealed class MenuScreen : MonoBehaviour
{
    private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
    // The states the data's animators hold for these parts.
    private static readonly string[] States = { "Locked", "Collectable", "Collect", "Hidden", "Idle", "Shown", "Show", "Hide", "Spawn", "Closed Idle", "Open", "Open Idle" };

    // What each part last printed.
    private readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();
    private int frames;

    /// <summary>Watches the screen for the rest of the run.</summary>
    public static void Watch()
    {
        GameObject screen = new GameObject("MenuScreen");
        DontDestroyOnLoad(screen);
        screen.AddComponent<MenuScreen>();
        GlobalContext.GetSignal<GameStateUpdatedSignal>().AddListener(() => System.Console.WriteLine("Game state: " + GlobalContext.GetModel<IGameState>().State));
    }

    private void Update()
    {
        // The spellbook each frame: its states pass quickly.
        foreach (SpellbookAnimator book in FindObjectsOfType<SpellbookAnimator>())
        {
            Print(book, MatchScreen.Field<Behaviour>(book, "renderer").enabled ? "Spellbook: " + State(MatchScreen.Field<Animator>(book, "animator")) : null);
        }
        // Looked at as the player's texts are, a few times a second.
        if (++frames % 30 != 0)
        {
            return;
        }
        foreach (Component gone in new List<Component>(shown.Keys))
        {
            if (gone == null)
            {
                shown.Remove(gone);
            }
        }
        foreach (MapSlotWidget slot in FindObjectsOfType<MapSlotWidget>())
        {
            SlotRewardWidget reward = slot.GetComponentInChildren<SlotRewardWidget>();
            Print(slot, slot.SlotDefinition == null ? null : "Map slot " + slot.SlotDefinition.name + ": "
                + (reward == null ? "no reward" : reward.GetType().Name + " (" + State(MatchScreen.Field<Animator>(reward, "animator")) + ")"));
        }
        foreach (MapRankedHeroWidget hero in FindObjectsOfType<MapRankedHeroWidget>())
        {
            string name = Text(MatchScreen.Field<TMPro.TMP_Text>(hero, "nameText").GetComponent<LocalizedTextComponent>());
            Print(hero, string.IsNullOrEmpty(name) ? null : "Ranked hero " + Text(MatchScreen.Field<LocalizedTextComponent>(hero, "rankingText")) + ": " + name
                + ", " + Text(MatchScreen.Field<LocalizedTextComponent>(hero, "scoreText")));
        }
        foreach (BanderoleController banner in FindObjectsOfType<BanderoleController>())
        {
            AreaTabBanderole area = MatchScreen.Field<AreaTabBanderole>(banner, "areaBanderole");
            SimpleTabBanderole simple = MatchScreen.Field<SimpleTabBanderole>(banner, "simpleBanderole");
            string text = Visible(area) ? Text(MatchScreen.Field<LocalizedTextComponent>(area, "areaNameTxt")) + " (" + Text(MatchScreen.Field<LocalizedTextComponent>(area, "areaNumberTxt")) + ")"
                : Visible(simple) ? Text(MatchScreen.Field<LocalizedTextComponent>(simple, "txt")) : null;
            Print(banner, text == null ? (shown.ContainsKey(banner) ? "Banner hidden" : null) : "Banner: " + text);
        }
        foreach (PopupWidgetVisualizer popup in FindObjectsOfType<PopupWidgetVisualizer>())
        {
            Print(popup, popup.IsVisible ? "Popup shown: " + Taps.PathOf(popup.transform) : shown.ContainsKey(popup) ? "Popup hidden: " + Taps.PathOf(popup.transform) : null);
        }
        foreach (OverlayController overlay in FindObjectsOfType<OverlayController>())
        {
            bool showing = overlay.GetComponent<ADialog>().IsOpen && MatchScreen.Field<GameObject>(overlay, "activityIndicator").activeSelf;
            Print(overlay, showing ? "Activity indicator shown" : shown.ContainsKey(overlay) ? "Activity indicator hidden" : null);
        }
    }

    private void Print(Component part, string line)
    {
        string before;
        if (line != null && (!shown.TryGetValue(part, out before) || before != line))
        {
            shown[part] = line;
            System.Console.WriteLine(line);
        }
    }

    private static bool Visible(TabBanderole banner)
    {
        Animator animator = banner == null ? null : (Animator)typeof(TabBanderole).GetField("animator", Private).GetValue(banner);
        return animator != null && animator.GetBool("Visible");
    }

    private static string State(Animator animator)
    {
        int hash = animator == null ? 0 : animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
        return System.Array.Find(States, state => Animator.StringToHash(state) == hash) ?? "-";
    }

    private static string Text(LocalizedTextComponent label)
    {
        object text = label == null ? null : typeof(LocalizedTextComponent).GetField("localizedText", Private).GetValue(label);
        return text == null ? "" : Taps.Describe(text);
    }
}
