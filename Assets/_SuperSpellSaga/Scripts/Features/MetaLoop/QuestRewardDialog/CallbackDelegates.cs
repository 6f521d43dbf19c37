/*
 * Parameterless callback for a cell being selected in the quest reward dialog.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog
{
    public delegate void CellSelectedDelegate();
}
