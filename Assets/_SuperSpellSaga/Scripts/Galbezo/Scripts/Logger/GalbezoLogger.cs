using System;
using Fabric.Crashlytics;
using Photon;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Galbezo.Scripts.Logger
{
/// <summary>
/// Checks each message against LogLevel. Passing messages go to the console and Crashlytics per the
/// constructor flags, and to Papertrail while LogManager's switch is on.
/// </summary>
public class GalbezoLogger : IGalbezoLogger
{
    #region Members 

    private readonly string loggerName;
    private readonly bool sendToCrashlytics;
    private readonly bool sendToConsole;

    /// <summary>
    /// For example, "14:03:09 [Warning] [Player]: text". The time is DateTime.Now in local time.
    /// The other outputs carry no timestamp.
    /// </summary>
    private const string CONSOLE_LOG_FORMAT = "{0:HH:mm:ss} [{1}] [{2}]: {3}";
    private const string CRASHLYTICS_LOG_FORMAT = "[{0}] [{1}]: {2}";
    private const string PAPERTRAIL_LOG_FORMAT = "[{0}] [{1}] - {2}";
    
    /// <summary>
    /// Sets or returns the log level to set which type of log will be delivered
    /// </summary>
    /// <returns>The log level.</returns>
    /// <param name="logType">Log type.</param>
    public EGalbezoLogType LogLevel { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Creates a class logger with its outputs and log level.
    /// </summary>
    public GalbezoLogger(string loggerName, bool sendToCrashlytics, bool sendToConsole, EGalbezoLogType logLevel)
    {
        this.loggerName = loggerName;
        this.sendToCrashlytics = sendToCrashlytics;
        this.sendToConsole = sendToConsole;
        
        LogLevel = logLevel;
    }

    /// <summary>
    /// The generic logger method, can be used to log with dynamic log levels.
    /// </summary>
    /// <param name="logType">Log type.</param>
    /// <param name="log">Log message.</param>
    public void Log(EGalbezoLogType logType, string log)
    {
        if (!IsLogTypeEnabled(logType))
            return;

        if (sendToConsole)
        {
            var logFormat = string.Format(CONSOLE_LOG_FORMAT, DateTime.Now, logType, loggerName, log);
            var unityLogType = GetUnityLogType(logType);
            
            Debug.unityLogger.Log(unityLogType, logFormat);
        }

        if (sendToCrashlytics)
        {
            string logFormat = string.Format(CRASHLYTICS_LOG_FORMAT, logType, loggerName, log);
            Crashlytics.Log(logFormat);
        }
        
        // This is the static switch, not a constructor flag, so it applies to every logger alike.
        if (LogManager.IsPapertrailEnabled)
        {
            string logFormat = string.Format(PAPERTRAIL_LOG_FORMAT, logType, loggerName, log);
            PapertrailLogger.Log(logType, logFormat);
        }
    }

    /// <summary>
    /// Logs the variable with provided log type.
    /// Log function allows you to deliver logs with arguments
    /// </summary>
    /// <param name="logType">Log type.</param>
    /// <param name="log">Log message which may contain Items Format also.</param>
    /// <param name="args">Item arguments.</param>
    public void Log(EGalbezoLogType logType, string log, params StringAction[] args) {
        // The check comes before the delegates run, so filtered messages never invoke them.
        if (!IsLogTypeEnabled(logType))
            return;

        var objArray = new object[args.Length];

        for (var i = 0; i < args.Length; ++i)
            objArray[i] = args[i].Invoke();

        // The object[] overload checks the level again, which always passes here.
        Log(logType, log, objArray);
    }

    /// <summary>
    /// Logs the variable with provided log type.
    /// Log function allows you to deliver logs with arguments
    /// </summary>
    /// <param name="logType">Log type.</param>
    /// <param name="log">Log message which may contain Items Format also.</param>
    /// <param name="args">Arguments.</param>
    public void Log(EGalbezoLogType logType, string log, params object[] args)
    {
        if (!IsLogTypeEnabled(logType))
            return;

        // On a bad template or mismatched args, the raw template is logged as a warning and the
        // args are dropped. That warning is still filtered, so it is lost when LogLevel is above
        // Warning.
        try
        {
            string formattedLog = string.Format(log, args);
            Log(logType, formattedLog);
        }
        catch
        {
            Log(EGalbezoLogType.Warning, "Failed to format log:" + log);
        }
    }

    #region Log by Log Type Methods

    /// <summary>
    /// Prints info like logs
    /// </summary>
    public void LogInfo(string log)
    {
        Log(EGalbezoLogType.Info, log);
    }
    public void LogInfo(string log, params StringAction[] args)
    {
        Log(EGalbezoLogType.Info, log, args);
    }
    public void LogInfo(string log, params object[] args)
    {
        Log(EGalbezoLogType.Info, log, args);
    }

    /// <summary>
    /// Prints debug logs
    /// </summary>
    public void LogDebug(string log)
    {
        Log(EGalbezoLogType.Debug, log);
    }
    public void LogDebug(string log, params StringAction[] args)
    {
        Log(EGalbezoLogType.Debug, log, args);
    }
    public void LogDebug(string log, params object[] args)
    {
        Log(EGalbezoLogType.Debug, log, args);
    }

    /// <summary>
    /// Prints warning logs
    /// </summary>
    public void LogWarning(string log)
    {
        Log(EGalbezoLogType.Warning, log);
    }
    public void LogWarning(string log, params StringAction[] args)
    {
        Log(EGalbezoLogType.Warning, log, args);
    }
    public void LogWarning(string log, params object[] args)
    {
        Log(EGalbezoLogType.Warning, log, args);
    }

    /// <summary>
    /// Prints error logs
    /// </summary>
    public void LogError(string log)
    {
        Log(EGalbezoLogType.Error, log);
    }
    public void LogError(string log, params StringAction[] args)
    {
        Log(EGalbezoLogType.Error, log, args);
    }
    public void LogError(string log, params object[] args)
    {
        Log(EGalbezoLogType.Error, log, args);
    }

    #endregion

    /// <summary>
    /// Logs the exception.
    /// </summary>
    /// <param name="name">The name of the exception to be appeared on the Fabric GUI.</param>
    /// <param name="e">The exception that is thrown by the user.</param>
    public void LogException(string name, Exception e)
    {
        // The text log is subject to LogLevel. The Crashlytics record below is sent regardless of
        // LogLevel and of sendToCrashlytics.
        Log(EGalbezoLogType.Exception, e.ToString());
        var stackTrace = StackTraceUtility.ExtractStringFromException(e);
        Crashlytics.RecordCustomException(name, e.Message, stackTrace);
    }

    /// <summary>
    /// Builds exception string for Fabric keeping where the log state funtion ocurs
    /// </summary>
    public void LogException(string name, string message, params object[] args)
    {
        // Format errors here are not caught, unlike in Log, and reach the caller.
        Exception e = new Exception(string.Format(message, args));
        LogException(name, e);
    }


    /// <summary>
    /// Debug and Info both map to LogType.Log, and Exception maps to Error. Any other value falls
    /// back to Log.
    /// </summary>
    private LogType GetUnityLogType(EGalbezoLogType logType)
    {
        switch (logType)
        {
            case EGalbezoLogType.Debug:
                return LogType.Log;

            case EGalbezoLogType.Info:
                return LogType.Log;

            case EGalbezoLogType.Warning:
                return LogType.Warning;

            case EGalbezoLogType.Error:
                return LogType.Error;
            
            case EGalbezoLogType.Exception:
                return LogType.Error;
        }

        return LogType.Log;
    }

    private bool IsLogTypeEnabled(EGalbezoLogType logType)
    {
        // This relies on EGalbezoLogType values rising with severity. A message passes when its
        // value is at least LogLevel's.
        return logType >= LogLevel;
    }

    #endregion
}
}
