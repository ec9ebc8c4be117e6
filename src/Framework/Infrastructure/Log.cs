/*
 * Writes log lines to standard error as the level, the source in brackets, then the message, for
 * example "Warning [DecryptLicenseKey] text". The three public methods only choose the level.
 */
using System;

namespace ALNEVIO.RSProduction.Framework.Infrastructure
{
    public class Log
    {
        public void Information(string message, string source)
        {
            this.Write("Information", message, source);
        }

        public void Warning(string message, string source)
        {
            this.Write("Warning", message, source);
        }

        public void UnhandledException(Exception exception, string source)
        {
            this.Write("Error", exception.GetType().Name + ": " + exception.Message, source);
        }

        private void Write(string level, string message, string source)
        {
            // Standard error keeps log lines apart from the report that the example prints to
            // standard output.
            Console.Error.WriteLine("{0} [{1}] {2}", level, source, message);
        }
    }
}
