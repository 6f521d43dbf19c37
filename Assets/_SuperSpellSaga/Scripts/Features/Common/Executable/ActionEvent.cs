/*
 * Payload that says which action happened; SuperSpellButton sends one per click.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Common.Executable {
    public class ActionEvent {
        public EActionEvent ActionType { get; set; }
    }
}
