using System;
using System.Diagnostics;
using System.IO;

namespace TCADCATCOM.SL
{
    public interface ILogSrv
    {
        void ERR(string message, bool toTrace = true);

        void WRN(string message);

        void INF(string message);
    }

    /// <summary>
    /// Appends dated lines to the add-in's log file in the user's local application data folder.
    /// </summary>
    public class LogSrv : ILogSrv
    {
        private static readonly object _sync = new object();

        public static ILogSrv App { get; } = new LogSrv();

        public static string LogFile { get; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TCADCATCOM",
            typeof(LogSrv).Assembly.GetName().Name + ".log");

        /// <summary>
        /// Logs an error; with toTrace also to the trace listeners.
        /// </summary>
        public void ERR(string message, bool toTrace = true)
        {
            Write("ERR", message);
            if (toTrace) Trace.WriteLine("ERR " + message);
        }

        public void WRN(string message) => Write("WRN", message);

        public void INF(string message) => Write("INF", message);

        private static void Write(string level, string message)
        {
            try
            {
                lock (_sync)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                    File.AppendAllText(LogFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {message}{Environment.NewLine}");
                }
            }
            catch (IOException ex)
            {
                Trace.WriteLine($"{level} {message} (log not written: {ex.Message})");
            }
            catch (UnauthorizedAccessException ex)
            {
                Trace.WriteLine($"{level} {message} (log not written: {ex.Message})");
            }
        }
    }
}
