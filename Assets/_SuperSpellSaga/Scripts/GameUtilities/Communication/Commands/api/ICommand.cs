namespace GameUtilities.Communication.Commands.api
{
    /// <summary>
    /// A unit of work run when the signal it is bound to dispatches; the generic forms take the
    /// signal's payload.
    /// </summary>
    public interface ICommand
    {
        void Execute();
    }

    public interface ICommand<T>
    {
        void Execute(T param);
    }

    public interface ICommand<T, U>
    {
        void Execute(T param, U param2);
    }
}
