using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Options;
using GameUtilities.Communication.Registries.impl;

namespace Galbezo.Scripts.Logger
{
    // Central point to manage Loggers.
    // Client code should use this static logger manager to generate class loggers, update log levels and output protocol 
    public static class LogManager
    {
        /// <summary>
        /// One logger per Type, shared by all callers. Loggers are named by Type.Name, so
        /// same-named types in different namespaces show the same name.
        /// </summary>
        private static readonly Dictionary<Type, IGalbezoLogger> loggerMap = new Dictionary<Type, IGalbezoLogger>();
        /// <summary>
        /// Copied into each new logger at creation. After that, UpdateLogLevel keeps the existing
        /// loggers in step.
        /// </summary>
        private static EGalbezoLogType logLevel;


        public static bool IsPapertrailEnabled { get; private set; }

        public static EGalbezoLogType DefaultLogLevel => EGalbezoLogType.Error;

        // Generates a new class logger instance if not cached in the logger map.
        // Uses the class type as cache key
        public static IGalbezoLogger GetLogger(Type clazz)
        {
            IGalbezoLogger logger;

            if (loggerMap.TryGetValue(clazz, out logger))
                return logger;

            // Generate a galbezo logger for the class
            logger = CreateLogger(clazz);

            // And cache it for later usage
            loggerMap.Add(clazz, logger);

            return logger;
        }

        public static void UpdateLogLevel(EGalbezoLogType logLevel)
        {
            // An unchanged level returns early, so nothing is rewritten to the options.
            if (LogManager.logLevel == logLevel)
                return;
            
            LogManager.logLevel = logLevel;       
            
            // This overwrites any level that was set directly on a single logger.
            foreach (IGalbezoLogger galbezoLogger in loggerMap.Values)
                galbezoLogger.LogLevel = logLevel;

            // Persisted as its int value, so the enum values must stay stable between saves and
            // reads.
            GlobalContext.GetService<GameOptionsService>().SetOption("userLogLevel", (int)logLevel);
        }

        // Generates a class logger instance using class type as cache key
        private static IGalbezoLogger CreateLogger(Type clazz)
        {
            // Always the live setup: no console and no Crashlytics log lines. Only Papertrail,
            // when enabled, and LogException's Crashlytics record remain.
            return CreateLoggerForLive(clazz);
        }
        
        // Creates a logger for client builds
        private static IGalbezoLogger CreateLoggerForLive(Type type)
        {
            return new GalbezoLogger(type.Name, false, false, logLevel);
        }
        
        // Creates a logger for development builds
        private static IGalbezoLogger CreateLoggerForDev(Type type)
        {
            return new GalbezoLogger(type.Name, true, true, logLevel);
        }

        public static void EnablePapertrailLogger(bool isEnabled)
        {
            // Persists only on a change. Loggers read the flag on every message, so the change
            // takes effect at once.
            if (IsPapertrailEnabled == isEnabled) return;
            
            IsPapertrailEnabled = isEnabled;
            GlobalContext.GetService<GameOptionsService>().SetOption("papertrailLogEnabled", IsPapertrailEnabled);
        }
    }
}
