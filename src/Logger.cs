/*
 * Appends timestamped text and exception reports to one log file in a given folder, and renames
 * that file to the next free numbered name once it reaches a size threshold. Every public WriteLog
 * overload goes through ShouldMessageBeLogged and then WriteLoggingMessage, which creates the
 * folder, rolls the file over if needed and appends. Exceptions are written whatever the settings;
 * plain messages need detailed logging switched on and a level at or above the logger's current
 * level. The constructor fixes all settings.
 */
using System;
using System.IO;

namespace IXNERIA.Utilities.Common
{
    public class Logger
    {
        #region "Logging Level Enum"

        /// <summary>
        /// Levels are compared as integers, and a message is written when its number is at least
        /// the logger's current level, so higher numbers pass more easily.
        /// </summary>
        public enum enuLoggingLevel
        {
            Level1 = 1,
            Level2 = 2,
            Level3 = 3,
            Level4 = 4,
            Level5 = 5
        }

        #endregion

        /// <summary>        
        /// 2048L = 2048 KB = 2 MB
        /// </summary>
        private const long LOG_FILE_ROLLOVER_SIZE_DEFAULT = 2048L;
        /// <summary>
        /// 1024L = 1024 KB = 1 MB
        /// </summary>
        private const long LOG_FILE_ROLLOVER_SIZE_MIN_VALUE = 1024L;
        /// <summary>
        /// 5120L = 5120 KB = 5 MB
        /// </summary>
        private const long LOG_FILE_ROLLOVER_SIZE_MAX_VALUE = 5120L;


        private long _LogFileRolloverSize;
        private enuLoggingLevel _CurrentLoggingLevel;

        #region "Constructor"

        private Logger()
        {
            //We will not expose the Default constructor, so the user of this class is forced to provide log folder and filename, through the public parameterised constructor
        }


        /// <summary>
        /// Uses Level1, so with detailed logging on every message level passes the level check, and
        /// takes the default threshold of 2048.
        /// </summary>
        public Logger(string logFolderPath, string logFileName, bool isDetailedLoggingEnabled)
            : this(logFolderPath, logFileName, isDetailedLoggingEnabled, enuLoggingLevel.Level1)
        {

        }

        public Logger(string logFolderPath, string logFileName, bool isDetailedLoggingEnabled, enuLoggingLevel loggingLevel)
            : this(logFolderPath, logFileName, isDetailedLoggingEnabled, loggingLevel, LOG_FILE_ROLLOVER_SIZE_DEFAULT)
        {

        }

        public Logger(string logFolderPath, string logFileName, bool isDetailedLoggingEnabled, enuLoggingLevel loggingLevel, long logFileRolloverSize)
        {
            this.LogFolderPath = logFolderPath;
            this.LogFileName = logFileName;
            this.IsDetailedLoggingEnabled = isDetailedLoggingEnabled;
            this.LogFileRolloverSize = logFileRolloverSize;
            this.CurrentLoggingLevel = loggingLevel;
        }

        #endregion

        #region "Properties"

        private string LogFolderPath { get; set; }

        private string LogFileName { get; set; }

        /// <summary>
        /// The size in KB, which will be used as a threshold value, to trigger rollover of log file.
        /// </summary>
        private long LogFileRolloverSize
        {
            get
            {
                return this._LogFileRolloverSize;
            }
            // Clamps into 1024 to 5120: a requested 500 becomes 1024 and 10000 becomes 5120, so
            // rollover can be neither switched off nor pushed past the upper bound.
            set
            {
                if (value < LOG_FILE_ROLLOVER_SIZE_MIN_VALUE)
                {
                    this._LogFileRolloverSize = LOG_FILE_ROLLOVER_SIZE_MIN_VALUE;
                }
                else if (value > LOG_FILE_ROLLOVER_SIZE_MAX_VALUE)
                {
                    this._LogFileRolloverSize = LOG_FILE_ROLLOVER_SIZE_MAX_VALUE;
                }
                else
                {
                    this._LogFileRolloverSize = value;
                }
            }
        }

        /// <summary>
        /// Recomputed on each read, so the active file and the rolled-over names are both derived
        /// from the same folder and name.
        /// </summary>
        private string LogFullFileName
        {
            get { return Path.Combine(LogFolderPath, LogFileName); }
        }

        private enuLoggingLevel CurrentLoggingLevel
        {
            get
            {
                return this._CurrentLoggingLevel;
            }
            set
            {
                this._CurrentLoggingLevel = value;
            }
        }

        private bool IsDetailedLoggingEnabled { set; get; }

        #endregion

        #region "Public Logging Methods"

        /// <summary>
        /// Example with current level Level3 and detailed logging on: a Level2 message fails (2
        /// &lt; 3) and a Level4 message passes; with detailed logging off, only exceptions get
        /// through.
        /// </summary>
        private bool ShouldMessageBeLogged(bool IsException, enuLoggingLevel LoggingLevelOfMessage)
        {
            if (IsException)
            {
                //Always log exceptions, irrespective of logging level
                return true;
            }
            else if (IsDetailedLoggingEnabled && LoggingLevelOfMessage >= this.CurrentLoggingLevel)
            {
                return true;
            }

            return false;
        }

        public void WriteLog(string msg, enuLoggingLevel LoggingLevelOfMessage)
        {
            if (ShouldMessageBeLogged(false, LoggingLevelOfMessage))
            {
                WriteLoggingMessage(msg);
            }
        }

        /// <summary>
        /// Tags the message with the current level, so it is written exactly when detailed logging
        /// is enabled.
        /// </summary>
        public void WriteLog(string msg)
        {
            WriteLog(msg, CurrentLoggingLevel);
        }

        public void WriteLog(Exception ex)
        {
            WriteLog(ex, string.Empty);
        }

        public void WriteLog(Exception ex, string MessageSource)
        {
            if (ex != null)
            {
                if (ShouldMessageBeLogged(true, CurrentLoggingLevel))
                {
                    // A null exception is ignored. The report opens with two blank lines and a
                    // dashed rule, adds the source line only when one is given, and ends with
                    // ex.ToString(), which repeats the message and stack trace alongside inner
                    // exceptions.
                    string strErrorMessage = Environment.NewLine + Environment.NewLine
                                            + "--------------------------------------------------------------------------------"
                                            + (string.IsNullOrEmpty(MessageSource) ? "" : Environment.NewLine + "Message Source : " + MessageSource)
                                            + Environment.NewLine + "Message : " + ex.Message
                                            + Environment.NewLine + "Source     : " + ex.Source
                                            + Environment.NewLine + "StackTrace : " + ex.StackTrace
                                            + (ex.InnerException != null ? Environment.NewLine + "Inner Exception : " + ex.InnerException.ToString() : "")
                                            + Environment.NewLine + " Details : " + ex.ToString()
                                            + Environment.NewLine + "--------------------------------------------------------------------------------"
                                            + Environment.NewLine;

                    WriteLoggingMessage(strErrorMessage);
                }
            }
        }

        #endregion

        #region "Methods that do real write job"

        private void WriteLoggingMessage(string msg)
        {

            // Any failure in folder creation, rollover or append drops only this one message.
            try
            {
                // Each entry begins with a line break and a local-time stamp in day-month-year,
                // 24-hour form, whose month abbreviation follows the current culture.
                string strLogMessage = Environment.NewLine + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss >> ") + msg;
                if (!Directory.Exists(LogFolderPath))
                {
                    Directory.CreateDirectory(LogFolderPath);
                }

                //Do the Rollover Logfile if needed, before Writing the log message
                CheckAndDoLogFileRollover();

                // The rollover check runs before this append, so once the file has reached the
                // threshold it is renamed and this entry starts a new file, which AppendAllText
                // creates.
                File.AppendAllText(LogFullFileName, strLogMessage);
            }
            catch (Exception)
            {
                //WE MUST NOT LET LOGGING, CRASH THE APPLICATION
            }
        }

        /// <summary>
        /// Renames rather than copies, so the active name is freed and the next append starts an
        /// empty file; File.Move throws if the target exists, which is why an unused name is
        /// searched for first.
        /// </summary>
        private void CheckAndDoLogFileRollover()
        {
            if (File.Exists(this.LogFullFileName))
            {
                FileInfo objFI = new FileInfo(this.LogFullFileName);
                // Integer division by 1024: a 3,000,000-byte file counts as 2929, which reaches
                // the default 2048 and triggers rollover.
                long fileBytesInKB = objFI.Length / LOG_FILE_ROLLOVER_SIZE_MIN_VALUE;

                if (fileBytesInKB >= LogFileRolloverSize)
                {
                    //File has exceeded threshold limit, let us do Rollover
                    string strNewLogRollOverFileNameWithPath = GetNextLogFileRolloverName();

                    //Now do the Rollover, by renaming the log file to the new name
                    File.Move(LogFullFileName, strNewLogRollOverFileNameWithPath);
                }
            }
        }

        /// <summary>
        /// We dont want to make this Recurive, so as to avoid Stackoverflow errors.
        /// </summary>
        private string GetNextLogFileRolloverName()
        {
            string fileExt = System.IO.Path.GetExtension(LogFullFileName);
            string TestFileName = string.Empty;
            int currentRolloverAttempt = 1;
            while (true)
            {
                // For app.log this tries app_1.log, app_2.log and so on in the log folder and
                // returns the first name that does not exist; a deleted lower number is reused
                // before higher ones.
                TestFileName = Path.Combine(LogFolderPath, Path.GetFileNameWithoutExtension(LogFullFileName) + "_" + currentRolloverAttempt.ToString() + fileExt);
                if (!File.Exists(TestFileName))
                {
                    break;
                }
                currentRolloverAttempt++;
            }

            return TestFileName;
        }
        #endregion
    }
}
