/*
 * Adapts ICommand objects to ISignalBinder.Bind by passing a command's Execute method as the
 * handler delegate, for signals with zero, one or two parameters. The parameterless variants let a
 * command without arguments react to a signal that carries values.
 */
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.api;
using UnityUtilities.Communication.Signals.api;

namespace GameUtilities.Communication.Registries.impl
{
    /// <summary>
    /// Provides readable shortcuts for <sec>ISignalBinder.Bind</sec> for ICommand implementations.
    /// </summary>
    public static class ISignalBinderExtensions
    {
        public static void BindCommand(this ISignalBinder binder, ISignal signal, ICommand command)
        {
            // The method group becomes a delegate bound to this command instance, so the signal
            // calls Execute on it.
            binder.Bind(signal, command.Execute);
        }
        
        public static void BindCommand<T>(this ISignalBinder binder, ISignal<T> signal, ICommand<T> command)
        {
            binder.Bind<T>(signal, command.Execute);
        }
        
        public static void BindCommand<T, U>(this ISignalBinder binder, ISignal<T, U> signal, ICommand<T, U> command)
        {
            binder.Bind<T, U>(signal, command.Execute);
        }

        public static void BindParameterlessCommand<T>(this ISignalBinder binder, ISignal<T> signal, ICommand command)
        {
            // The signal's value is ignored; each time the signal fires, Execute runs with no
            // arguments.
            System.Action<T> action = (param) => command.Execute();
            binder.Bind<T>(signal, action);
        }
        
        public static void BindParameterlessCommand<T, U>(this ISignalBinder binder, ISignal<T, U> signal, ICommand command)
        {
            // Same as the one-parameter form, discarding both signal values.
            System.Action<T, U> action = (param, param2) => command.Execute();
            binder.Bind<T, U>(signal, action);
        }
    }
}
