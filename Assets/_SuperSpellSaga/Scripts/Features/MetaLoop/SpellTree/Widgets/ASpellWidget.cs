/*
 * Abstract contract for widgets that show a spell: subclasses supply SetSpell and UpdateUI, each
 * taking an optional forceUpdate flag.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.Widgets
{
    public abstract class ASpellWidget : AWidget
    {
        public abstract void SetSpell(SpellVO spell, bool forceUpdate = false);
        public abstract void UpdateUI(bool forceUpdate = false);
    }
}
