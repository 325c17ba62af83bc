using System;
using System.IO;

namespace OblaVik.Services
{
    /// <summary>
    /// Records the errors the program catches in a log file under the user's application data,
    /// one line per error.
    /// </summary>
    public static class CatchExceptionService
    {
        public static string LogPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OblaVik", "errors.log");

        private static readonly object _logLock = new object();

        /// <summary>
        /// Marks the start of a run in the log (which makes the log folder when it is missing).
        /// </summary>
        public static void Start()
        {
            write("start", null, null);
        }

        /// <summary>
        /// Writes the message with where it came from (when given); fatal errors are the ones
        /// after which the program closes.
        /// </summary>
        public static void Catch(string message, object source, bool isFatal)
        {
            write(isFatal ? "fatal" : "error", message, source);
        }

        private static void write(string kind, string message, object source)
        {
            lock (_logLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
                File.AppendAllText(LogPath, string.Format("{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}\t{3}{4}", DateTime.Now, kind, source, message, Environment.NewLine));
            }
        }
    }
}
