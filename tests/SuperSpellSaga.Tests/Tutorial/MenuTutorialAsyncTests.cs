using System;
using System.Linq;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Tutorial
{
    /// <summary>
    /// The asynchronous menu tutorials (Data/Tutorial/MenuAsync.json), each from the menu once its
    /// trigger holds: its dialogue and hints shown and tapped, then its id stored as done on the
    /// backend. The player has the ordered menu tutorials behind it (progress 100: past any ordered
    /// list, below the value that closes the tutorials, as a returning player's int.MaxValue does)
    /// and the other asynchronous ones done, so only the one under test can start.
    /// </summary>
    [Collection("GlobalContext")]
    public class MenuTutorialAsyncTests
    {
        private const string Player = "async-tutorial-player";
        private const string D = "DialogController/";
        private const string Tabs = D + "MainDialog(Clone)/tabView/content/";
        private const string Cheats = D + "CheatDialog(Clone)/container/";
        private static readonly int[] AllIds = Enumerable.Range(101, 15).ToArray();

        [Fact]
        public void ARenameTokenBringsTheRenameHintsOverTheOptions()
        {
            using (PlayerRun run = Menu(105))
            {
                Assert.Equal("tutorial_rename_dialogue_1", Step());
                Assert.Equal("tutorial_rename_hint1_text / tutorial_rename_hint1_title", Step());
                Assert.Equal("tutorial_rename_hint2_title / tutorial_rename_hint2_text", Step());
                Assert.True(Taps.Find(D + "GameOptionsDialog(Clone)") != null);
                Done(run, 105);
            }
        }

        /// <summary>
        /// A returning player whose other asynchronous tutorials are done, in the menu.
        /// </summary>
        private static PlayerRun Menu(int id, Action<JObject> prepare = null)
        {
            PlayerRun run = PlayerRun.Returning(Player, account =>
            {
                account["tutorialProgress"] = 100;
                account["asynchronousTutorialProgress"] = new JArray(AllIds.Where(other => other != id));
                prepare?.Invoke(account);
            });
            run.ToTheMenu();
            return run;
        }

        /// <summary>
        /// The next tutorial dialogue line or hint, once it has shown for half a second: its keys, and
        /// its tap (a hint that waits for something else is not tapped).
        /// </summary>
        private static string Step(bool tap = true)
        {
            Component panel = null;
            int shown = 0;
            Frames.RunUntil(() =>
            {
                Component now = (Component)UnityEngine.Object.FindObjectOfType<DialogueTutorialPanelScript>() ?? UnityEngine.Object.FindObjectOfType<TutorialUIPanelScript>();
                shown = now != null && now == panel ? shown + 1 : 0;
                panel = now;
                return shown > 30;
            }, "No tutorial step was shown.");
            string keys;
            if (panel is DialogueTutorialPanelScript dialogue)
            {
                keys = Key(dialogue.DialogTxt);
            }
            else
            {
                keys = (Field<RectTransform>(panel, "titlePanel").gameObject.activeSelf ? Key(Field<LocalizedTextComponent>(panel, "headlineText")) : "-")
                    + " / " + (Field<RectTransform>(panel, "infoPanel").gameObject.activeSelf ? Key(Field<LocalizedTextComponent>(panel, "textText")) : "-");
            }
            if (tap)
            {
                Taps.Tap(panel.transform.Find("clickArea").gameObject);
                Frames.RunUntil(() => panel == null || Key(panel) != keys);
            }
            return keys;
        }

        private static string Key(Component panel)
        {
            return panel is DialogueTutorialPanelScript dialogue ? Key(dialogue.DialogTxt) : panel == null ? null : Key(Field<LocalizedTextComponent>(panel, "textText"));
        }

        private static string Key(LocalizedTextComponent text)
        {
            return Field<string>(Field<LocalizedText>(text, "localizedText"), "key");
        }

        private static T Field<T>(object owner, string name) where T : class
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner) as T;
        }

        /// <summary>The tutorial's id reaches the backend as done.</summary>
        private static void Done(PlayerRun run, int id)
        {
            Frames.RunUntil(() => ((JArray)run.Backend.Accounts.Find(Player)["asynchronousTutorialProgress"]).Any(done => (int)done == id), "Tutorial " + id + " was not marked done.");
        }
    }
}
