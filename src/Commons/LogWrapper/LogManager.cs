/*
 * Wraps log4net loggers behind ILog, so callers depend only on the two Warn overloads. Each
 * GetLogger call builds a new wrapper around log4net's logger for the given type, and both Warn
 * methods pass their arguments straight through.
 */
using System;

namespace IXVEVO.TouchpointAnalyticsClient.Commons.LogWrapper
{
    public static class LogManager
    {
        public static ILog GetLogger(Type type)
        {
            return new Logger(log4net.LogManager.GetLogger(type));
        }

        private class Logger : ILog
        {
            private readonly log4net.ILog log;

            public Logger(log4net.ILog log)
            {
                this.log = log;
            }

            public void Warn(string message)
            {
                log.Warn(message);
            }

            public void Warn(string message, Exception exception)
            {
                log.Warn(message, exception);
            }
        }
    }
}
