// Stand-in for the maker's MelviRix.Log library, which can't be had: each entry (time, type,
// message) is written to standard error.
using System;

namespace MelviRix.Log
{
    public enum EventLogEntryType
    {
        Error = 1
    }

    public class LogWriter
    {
        private static LogWriter _instance = new LogWriter();

        public static LogWriter Instance
        {
            get { return _instance; }
        }

        public void WriteToLog(EventLogEntryType type, string message)
        {
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}", DateTime.Now, type, message);
        }
    }
}
