using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Models
{
    /// <summary>
    /// Provides useful match state during a match as well as after a match.
    /// </summary>
    public interface IRuntimeStateModel : IModel
    {
        /// <summary>
        /// The new() constraint lets the implementation construct the state type.
        /// </summary>
        T GetRuntimeState<T>() where T : class, IRuntimeState, new();

        bool HasRuntimeState<T>() where T : IRuntimeState;

        /// <summary>
        /// Returns whether a state was found and sets runtimeState through out.
        /// </summary>
        bool GetRuntimeStateIfAvailable<T>(out T runtimeState) where T : class, IRuntimeState;
    }
}
