// Stand-in for the Papertrail remote log service: accepts log lines and drops them (no remote logging).
namespace Galbezo.Scripts.Logger
{
    /// <summary>
    /// Receives the log lines meant for the remote log service while LogManager's Papertrail
    /// switch is on.
    /// </summary>
    public static class PapertrailLogger
    {
        public static void Log(EGalbezoLogType logType, string log)
        {
        }
    }
}
