/*
 * Holds the hero whose spell tree a dialog shows, plus a mode and target spell that only
 * SetTargetSpell changes. Until that call, Mode is Assigning (the enum's zero value) and
 * TargetSpell is null.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree
{
    public class SpellTreeDialogContext : IDialogContext
    {
        #region Nested
        public enum EModes
        {
            Assigning,
            Focus
        }
        #endregion

        public Hero Hero { get; set; }
        public SpellTreeDialogContext.EModes Mode { get; private set; }
        public SpellVO TargetSpell { get; private set; }

        public SpellTreeDialogContext(Hero hero)
        {
            Hero = hero;
        }

        /// <summary>
        /// Mode and TargetSpell are always written together, so the spell always matches the mode
        /// it was set with.
        /// </summary>
        public void SetTargetSpell(EModes mode, SpellVO spell)
        {
            Mode = mode;
            TargetSpell = spell;
        }
    }
}
