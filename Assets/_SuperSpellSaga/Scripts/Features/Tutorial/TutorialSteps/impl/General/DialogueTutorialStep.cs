/*
 * Execute is an iterator stepped once per frame. It first polls the optional start condition, then
 * instantiates the dialogue panel from its asset path and attaches it to the controller's canvas.
 * It shows the lines in order, waiting for a panel click after each; a local OnClicked handler
 * sets a flag that the loop polls. After the last line the handler is removed and the panel is
 * hidden and destroyed. ShowLine fills the name, text and speaker anchor for a single line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General
{
    /// <summary>
    /// A dialogue set up in a tutorial definition: lines spoken by characters standing left or
    /// right, shown one after the other in the dialogue panel; each tap shows the next line and
    /// the tap on the last line ends the step. An optional start condition is waited for first.
    /// </summary>
    [Serializable]
    public class DialogueTutorialStep : ITutorialStep
    {
        [Serializable]
        public class DialogueLine
        {
            public string TextKey;
            public string CharacterNameKey;
            public CharacterDefinition Character;
            public bool IsRightCharacter;
        }

        [SerializeField, AssetPath(typeof(DialogueTutorialPanelScript))]
        private string panelPrefab;

        [SerializeField]
        private Sprite background;

        [SerializeField]
        private List<DialogueLine> lines = new List<DialogueLine>();

        /// <summary>
        /// Not serialized, so it is never loaded from the definition; it must be set through
        /// SetStartDialogueCondition before Execute starts, otherwise no wait happens.
        /// </summary>
        [NonSerialized]
        private Func<bool> startCondition;

        public void SetStartDialogueCondition(Func<bool> condition)
        {
            startCondition = condition;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            // Checked once per frame; with no condition the dialogue starts in the same frame.
            while (startCondition != null && !startCondition())
            {
                yield return null;
            }

            DialogueTutorialPanelScript panel = UnityEngine.Object.Instantiate(
                GlobalContext.GetService<AssetLoadingService>().LoadAsset<DialogueTutorialPanelScript>(panelPrefab));
            controller.AttachToCanvas(panel.gameObject);
            if (background != null)
            {
                panel.SetBackground(background);
            }

            bool clicked = false;
            void OnClicked()
            {
                clicked = true;
            }
            panel.UserClickEvent.AddListener(OnClicked);
            panel.Animator.SetBool("IsVisible", true);

            foreach (DialogueLine line in lines)
            {
                ShowLine(panel, line);
                // Reset after showing each line so the click that advanced the previous line does
                // not also skip this one.
                clicked = false;
                while (!clicked)
                {
                    yield return null;
                }
            }

            // With an empty line list the panel is created, shown and removed in the same frame.
            panel.UserClickEvent.RemoveListener(OnClicked);
            panel.Animator.SetBool("IsVisible", false);
            UnityEngine.Object.Destroy(panel.gameObject);
        }

        private static void ShowLine(DialogueTutorialPanelScript panel, DialogueLine line)
        {
            // An empty or missing name key shows EmptyText instead of looking up a localization
            // key.
            panel.SetCharacterName(string.IsNullOrEmpty(line.CharacterNameKey)
                ? EmptyText.Instance
                : new LocalizedText(line.CharacterNameKey));
            panel.DialogTxt.SetText(new LocalizedText(line.TextKey));

            HeroAnchor speaker = line.IsRightCharacter ? panel.RightCharacter : panel.LeftCharacter;
            HeroAnchor listener = line.IsRightCharacter ? panel.LeftCharacter : panel.RightCharacter;
            // Only the anchor on the speaker's side stays visible; the other one is hidden.
            listener.SetVisible(false);
            speaker.SetVisible(true);
            // The previous hero on this anchor is removed first, so a line without a character or
            // skin leaves the speaker's anchor visible but empty.
            speaker.DestroyHero();
            if (line.Character != null && line.Character.DefaultSkin != null)
            {
                speaker.SetHero(UnityEngine.Object.Instantiate(line.Character.DefaultSkin.LoadUiPrefab()));
            }
        }
    }
}
