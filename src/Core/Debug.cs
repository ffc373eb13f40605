using System;

namespace Core
{
    /// <summary>
    /// Writes log lines by channel: plain logs to standard output, warnings and errors to
    /// standard error.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// The text is used as a format only when arguments are given, since log text may hold
        /// braces.
        /// </summary>
        public static void Log(int channel, string format, params object[] args)
        {
            string text = (args != null && args.Length > 0) ? string.Format(format, args) : format;
            Console.Out.WriteLine("[" + channel + "] " + text);
        }

        public static void LogWarning(int channel, string message)
        {
            Console.Error.WriteLine("[" + channel + "] Warning: " + message);
        }

        public static void LogError(int channel, string message)
        {
            Console.Error.WriteLine("[" + channel + "] Error: " + message);
        }
    }
}
