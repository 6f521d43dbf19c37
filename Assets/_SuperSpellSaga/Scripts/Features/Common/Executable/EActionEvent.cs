/*
 * Button events an action can react to: down, up, clicked.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Common.Executable
{
    public enum EActionEvent
    {
        ButtonDown,
        ButtonUp,
        ButtonClicked
    }
}
