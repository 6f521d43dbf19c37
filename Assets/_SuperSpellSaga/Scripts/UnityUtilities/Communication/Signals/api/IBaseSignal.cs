namespace UnityUtilities.Communication.Signals.api
{
    /// <summary>
    /// Common type of all signals, whatever their payload, so one registry can hold them all.
    /// </summary>
    public interface IBaseSignal
    {
    }
}
