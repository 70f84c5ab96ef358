// Stand-in for the Windows event log (System.Diagnostics.EventLog), which this machine lacks:
// each entry is written as one line to standard error.
namespace System.Diagnostics
{
    public enum EventLogEntryType
    {
        Warning = 2
    }

    public class EventLog
    {
        public static void WriteEntry(string source, string message, EventLogEntryType type, int eventID)
        {
            Console.Error.WriteLine($"{source} {type} {eventID}: {message.ReplaceLineEndings(" ")}");
        }
    }
}
