namespace Galbezo.Scripts.Logger
{
    /// <summary>
    /// Log levels, rising with severity: a logger passes messages at or above its level. The
    /// values are stored as ints in the options and sent by the backend, so they must stay stable.
    /// </summary>
    public enum EGalbezoLogType
    {
        Debug = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
        Exception = 4
    }
}
