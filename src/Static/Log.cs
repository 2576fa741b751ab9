// Static.Log.cs

using System;
using System.IO;
using System.Reflection;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Portals.Static
{
    /// <summary>
    /// Standard logger
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Minimum loglevel
        /// </summary>
        public static LogLevel Level = LogLevel.INFO;
        /// <summary>
        /// The file location (folder) that the log file(s) are saved to
        /// </summary>
        public static string logFileLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Portals\logs";

        /// <summary>
        /// file name
        /// </summary>
        public static string? logFileName = null;

        /// <summary>
        /// Saved in queue for processing by thread
        /// </summary>
        private static readonly BlockingCollection<(string Message, LogLevel Level)> _logQueue = new BlockingCollection<(string, LogLevel)>();

        /// <summary>
        /// Application (only) Error or uncaught exceptions
        /// </summary>
        /// <param name="message">The message for the log entry</param>
        public static void Error(string message)
        {
            // The queue is unbounded, so Add returns at once and the caller does no file work.
            _logQueue.Add((message, LogLevel.ERROR));
        }
        
        /// <summary>
        /// Application Warning (non-fatal, unexpected situations)
        /// </summary>
        /// <param name="message">The message for the log entry</param>
        public static void Warning(string message)
        {
            _logQueue.Add((message, LogLevel.WARNING));
        }

        /// <summary>
        /// Application/User Information
        /// </summary>
        /// <param name="message">The message for the log entry</param>
        public static void Info(string message)
        {
            _logQueue.Add((message, LogLevel.INFO));
        }

        /// <summary>
        /// Application debug (providing less detail than Verbose)
        /// </summary>
        /// <param name="message">The message for the log entry</param>
        public static void Debug(string message)
        {
            _logQueue.Add((message, LogLevel.DEBUG));
        }

        /// <summary>
        /// Application (only) details (variable values, function calls, etc)
        /// </summary>
        /// <param name="message">The message for the log entry</param>
        public static void Verbose(string message)
        {
            _logQueue.Add((message, LogLevel.VERBOSE));
        }
       
        /// <summary>
        /// Start the thread to empty the log queue
        /// </summary>
        static Log()
        {
            // The static constructor starts one consumer task that writes entries in the order
            // they were queued. Nothing calls CompleteAdding on this private queue, so the loop
            // waits for the whole life of the process.
            Task.Run(() =>
            {
                foreach (var log in _logQueue.GetConsumingEnumerable())
                {
                    // A failure here drops only this entry. The loop carries on with the next one.
                    try
                    {
                        // Level is checked when an entry is written, not when it is queued, so
                        // changing Level also affects entries still waiting. This assumes LogLevel
                        // values increase with severity: at INFO, DEBUG and VERBOSE entries are
                        // dropped.
                        if (log.Level < Level) continue;

                        // Uses local time, day first, with milliseconds after a colon.
                        var timestamp = (DateTime.Now).ToString("dd/MM/yyyy HH:mm:ss:fff");
                        var logMsg = $"{timestamp}\t{log.Level}\t{log.Message}";

                        // This runs for every entry, so the folder is created again if it is
                        // removed while the program runs.
                        System.IO.Directory.CreateDirectory(logFileLocation); // Ensure log directory exists
                        // create a session log file
                        if ( logFileName == null)
                        {
                            // The file name is fixed by the first entry that passes the filter,
                            // not by the start of the process. The yyyyMMdd_HHmmss form lets
                            // session files sort by time as plain strings.
                            var sessionDate = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                            // logFileName is public. If it is set before the first entry, that
                            // name is used and no new one is made.
                            logFileName = $"portals-session-log-{sessionDate}.log";
                        }
                        // check if file exists
                        if (!File.Exists(logFileLocation + @"\" + logFileName))
                        {
                            // add a header to the file
                            File.AppendAllText(logFileLocation + @"\" + logFileName, "Portals Session Log");
                            // The header is written only when the file does not exist, so a file
                            // deleted mid-session starts again with a fresh header.
                            File.AppendAllText(logFileLocation + @"\" + logFileName, "\nVERSION=" + Assembly.GetExecutingAssembly().GetName().Version);
                            File.AppendAllText(logFileLocation + @"\" + logFileName, "\nOS=" + Environment.OSVersion?.ToString());
                            File.AppendAllText(logFileLocation + @"\" + logFileName, "\n64 Bit OS=" + Environment.Is64BitOperatingSystem.ToString());
                            File.AppendAllText(logFileLocation + @"\" + logFileName, "\n");
                        }
                        // now log the message
                        File.AppendAllText(logFileLocation + @"\" + logFileName, "\n" + logMsg);
                    }
                    catch { } // swallow exception (can't tell user)
                }
            });
        }
    }
}
