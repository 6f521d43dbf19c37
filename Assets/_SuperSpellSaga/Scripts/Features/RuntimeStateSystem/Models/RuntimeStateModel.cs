using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem;

namespace Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Models
{
    /// <summary>
    /// Keeps one lazily created state instance per concrete type for the lifetime of this model.
    /// </summary>
    public class RuntimeStateModel : IRuntimeStateModel
    {
        private readonly Dictionary<Type, IRuntimeState> runtimeStates;

        public RuntimeStateModel()
        {
            runtimeStates = new Dictionary<Type, IRuntimeState>();
        }

        /// <summary>
        /// Gets or accesses runtime state by class.
        /// </summary>
        /// <typeparam name="T">Type of the state class to access.</typeparam>
        /// <returns>A references to the state.</returns>
        public T GetRuntimeState<T>() where T : class, IRuntimeState, new()
        {
            // The first request creates the state with new T(), so any caller can start it and
            // later callers share that same instance.
            if (!runtimeStates.TryGetValue(typeof(T), out var runtimeState))
            {
                runtimeState = new T();
                runtimeStates.Add(typeof(T), runtimeState);
            }

            return runtimeState as T;
        }

        /// <summary>
        /// States if a specific runtime state class has been added.
        /// </summary>
        /// <typeparam name="T">The state class to check.</typeparam>
        /// <returns>States if the class is already added.</returns>
        public bool HasRuntimeState<T>() where T : IRuntimeState
        {
            // Does not create the state, unlike GetRuntimeState.
            return runtimeStates.ContainsKey(typeof(T));
        }

        /// <summary>
        /// Gets the runtime state only if available.
        /// </summary>
        /// <param name="runtimeState">Target variable to assign the state.</param>
        /// <typeparam name="T">Type of the state class.</typeparam>
        /// <returns>States if the state is already available.</returns>
        public bool GetRuntimeStateIfAvailable<T>(out T runtimeState) where T : class, IRuntimeState
        {
            if (runtimeStates.TryGetValue(typeof(T), out var state))
            {
                runtimeState = state as T;
                return true;
            }

            runtimeState = null;
            return false;
        }
    }
}
