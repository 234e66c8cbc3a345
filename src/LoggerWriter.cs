/*
 * Static pass-throughs to Logger.WriteLog that do nothing when the logger is null, so callers can
 * log without checking it first. Level filtering stays inside Logger, and the exception overloads'
 * extra text becomes the report's Message Source line.
 */
using System;
namespace IXNERIA.Utilities.Common
{
    public static class LoggerWriter
    {
        /// <summary>
        /// Logged at the logger's current level.
        /// </summary>
        public static void WriteToLog(Logger parobjLogger, string parstrMsg)
        {
            if (parobjLogger != null)
            {
                parobjLogger.WriteLog(parstrMsg);
            }
        }

        public static void WriteToLog(Logger parobjLogger, string parstrMsg, Logger.enuLoggingLevel parenuLoggingLevel)
        {
            if (parobjLogger != null)
            {
                parobjLogger.WriteLog(parstrMsg, parenuLoggingLevel);
            }
        }

        public static void WriteToLog(Logger parobjLogger, Exception parobjException)
        {
            if (parobjLogger != null)
            {
                parobjLogger.WriteLog(parobjException);
            }
        }

        public static void WriteToLog(Logger parobjLogger, Exception parobjException, string parstrMessagePrefix)
        {
            if (parobjLogger != null)
            {
                parobjLogger.WriteLog(parobjException, parstrMessagePrefix);
            }
        }
    }
}
