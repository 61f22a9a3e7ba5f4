// Replacement for the maker's shared library (CustomDevelopment.Common): logging handed on to
// Common.Logging.
using System;
using Common.Logging;

namespace CustomDevelopment.Common.Logging
{
    public enum LoggerType
    {
        Calbevia,
    }

    public enum MipEnvironmentType
    {
        SmartClient,
        Administration,
    }

    public static class Logger
    {
        private static ILog log = LogManager.GetLogger(typeof(Logger));

        /// <summary>
        /// Later messages go to the logger of that name.
        /// </summary>
        public static void ConfigureLogger(string name, LoggerType loggerType, MipEnvironmentType environmentType)
        {
            log = LogManager.GetLogger(name);
        }

        public static void LogError(string message)
        {
            log.Error(message);
        }

        internal static void LogException(Exception exception)
        {
            log.Error(exception.Message, exception);
        }
    }
}

namespace CustomDevelopment.Common
{
    public static class ExceptionExtensions
    {
        public static void LogException(this Exception exception)
        {
            Logging.Logger.LogException(exception);
        }
    }
}
