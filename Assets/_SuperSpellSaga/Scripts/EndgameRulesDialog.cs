/*
 * Declares a dialog type that adds no members to ADialog.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;

public class EndgameRulesDialog : ADialog
{
}
