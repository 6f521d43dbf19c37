/*
 * Spell slot widget for the deck dialog, plus the two spell state sources that feed it. SetSpell
 * stores the spell and level, drives the animator's State integer from the unlock state, and sets
 * the icon and level text. It also shows an unlock-level or coming-soon note for the states that
 * need one. A click passes the stored spell and level back through the callback.
 * PlayerHeroStateGetter reads states from an owned hero's spell tree, while
 * NonPlayerHeroStateGetter reports every spell as active with unlock level 0.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Data;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Controller.impl;
using GameUtilities.Communication.Registries.impl;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets.Source.Prefabed;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellDeck
{
    public class SpellDeckSpellWidget : AWidget
    {
        private static class AnimatorParameters
        {
            /// <summary>
            /// Hash computed once and reused for every SetInteger call.
            /// </summary>
            public static readonly int State = Animator.StringToHash("State");
        }

        /// <summary>
        /// Kept so a click can report what was last shown; null until SetSpell runs.
        /// </summary>
        public SpellDefinition Spell { get; private set; } = null;
        public int Level { get; private set; }

        [SerializeField] private Image spellIcon;
        [SerializeField] private Animator animator;
        [SerializeField] private Button button;
        [SerializeField] private LocalizedTextComponent levelTxt;
        [SerializeField] private LocalizedTextComponent notUnlockableTxt;

        private Action<SpellDefinition, int> clickCallback;
        
        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            button.onClick.AddListener(OnClicked);
        }

        private void OnClicked()
        {
            clickCallback.TryInvoke(Spell, Level);
        }

        public void SetSpell(SpellDefinition spell, ESpellUnlockStates state, int level, int spellUnlockLevel)
        {
            Spell = spell;
            Level = level;
            // The animator receives the enum's integer value, so its State transitions must follow
            // the ESpellUnlockStates numbering.
            animator.SetInteger(AnimatorParameters.State, (int) state);
            spellIcon.sprite = spell.Visuals.Icon;
            spellIcon.material = spell.Visuals.IconMaterial;
            levelTxt.SetText(new LocalizedNumber(level));
            if (state == ESpellUnlockStates.NotUnlockable)
            {
                // The unlock level is passed as the format argument of the not-unlockable label.
                notUnlockableTxt.SetText(new LocalizedText("label_notUnlockable_spellTree", new object[]{ spellUnlockLevel }));
            }
            else if(state == ESpellUnlockStates.NotReleased)
            {
                notUnlockableTxt.SetText(new LocalizedText("label_comingsoon_spellTree"));   
            }
            else
            {
                // Every other state clears the note, so a reused widget does not keep an earlier
                // message.
                notUnlockableTxt.SetText(EmptyText.Instance);
            }
        }

        public void SetClickCallback(Action<SpellDefinition, int> callback)
        {
            // Replaces any earlier callback; only one is kept.
            clickCallback = callback;
        }
    }
    
    public class NonPlayerHeroStateGetter : ISpellStateGetter
    {
        public ESpellUnlockStates GetUnlockState(SpellDefinition spell)
        {
            // Every spell counts as active, so no unlock notes appear for heroes the user does not
            // own.
            return ESpellUnlockStates.Active;
        }

        public int GetSpellUnlockLevel(SpellDefinition spell)
        {
            return 0;
        }
    }

    public class PlayerHeroStateGetter : ISpellStateGetter
    {
        private readonly SpellTreeVO spellTree;

        public PlayerHeroStateGetter(SpellTreeVO spellTree)
        {
            this.spellTree = spellTree;
        }

        public ESpellUnlockStates GetUnlockState(SpellDefinition spell)
        {
            // A spell missing from the tree falls back to Active and unlock level 0, the same as
            // for a hero the user does not own.
            SpellVO spellVO = spellTree.GetSpell(spell);
            if (spellVO == null)
            {
                return ESpellUnlockStates.Active;
            }
            return spellVO.GetUnlockState();
        }

        public int GetSpellUnlockLevel(SpellDefinition spell)
        {
            SpellVO spellVO = spellTree.GetSpell(spell);
            if (spellVO == null)
            {
                return 0;
            }
            // The unlock level comes from the spell's SpellSlotDefinition, not from the spell
            // definition itself.
            return spellVO.SpellSlotDefinition.SpellUnlockLevel;
        }
    }
}
