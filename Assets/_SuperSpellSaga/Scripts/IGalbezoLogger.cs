using UnityEngine;

namespace Galbezo.Scripts.Logger;


/// <summary>
/// Deferred argument. It is invoked only after the level check passes, so costly strings are never
/// built for messages that get filtered out.
/// </summary>
public delegate string StringAction();

/// <summary>
/// Per-class logger. Messages below LogLevel are dropped. The rest go to whatever outputs the
/// implementation has switched on.
/// </summary>
public interface IGalbezoLogger
{
    /// <summary>
    /// Sets or returns the log level to set which type of log will be delivered
    /// </summary>
    /// <returns>The log level.</returns>
    /// <param name="logType">Log type.</param>
    EGalbezoLogType LogLevel { get; set; }

    /// <summary>
    /// The generic logger method, can be used to log with dynamic log levels.
    /// </summary>
    /// <param name="logType">Log type.</param>
    /// <param name="log">Log message.</param>
    void Log(EGalbezoLogType logType, string log);

    /// <summary>
    /// Logs the variable with provided log type.
    /// Log function allows you to deliver logs with arguments
    /// </summary>
    /// <param name="logType">Log type.</param>
    /// <param name="log">Log message which may contain Items Format also.</param>
    /// <param name="args">StringAction arguments.</param>
    void Log(EGalbezoLogType logType, string log, params StringAction[] args);

    /// <summary>
    /// Logs the variable with provided log type.
    /// Log function allows you to deliver logs with arguments
    /// </summary>
    /// <param name="logType">Log type.</param>
    /// <param name="log">Log message which may contain Items Format also.</param>
    /// <param name="args">Arguments.</param>
    void Log(EGalbezoLogType logType, string log, params object[] args);

    /// <summary>
    /// Prints info like logs
    /// </summary>
    void LogInfo(string log);
    /// <summary>
    /// Delegates are run only for messages that pass the level filter. Their results then go
    /// through the object[] overload.
    /// </summary>
    void LogInfo(string log, params StringAction[] args);
    /// <summary>
    /// log is a string.Format template. A template that fails to format is reported as a warning
    /// instead of being thrown.
    /// </summary>
    void LogInfo(string log, params object[] args);

    /// <summary>
    /// Prints debug logs
    /// </summary>
    void LogDebug(string log);
    void LogDebug(string log, params StringAction[] args);
    void LogDebug(string log, params object[] args);

    /// <summary>
    /// Prints warning logs
    /// </summary>
    void LogWarning(string log);
    void LogWarning(string log, params StringAction[] args);
    void LogWarning(string log, params object[] args);

    /// <summary>
    /// Prints error logs
    /// </summary>
    void LogError(string log);
    void LogError(string log, params StringAction[] args);
    void LogError(string log, params object[] args);
    
    /// <summary>
    /// Logs the exception.
    /// </summary>
    /// <param name="name">The name of the exception to be appeared on the Fabric GUI.</param>
    /// <param name="e">The exception that is thrown by the user.</param>
    void LogException(string name, System.Exception e);

    /// <summary>
    /// Builds exception string for Fabric keeping where the log state funtion occurs
    /// </summary>
    void LogException(string name, string message, params object[] args);
}
