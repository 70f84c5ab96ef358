/*
 * Writes one Windows event log entry, using the assembly's simple name as the source and the
 * WindowsEventCodes value cast to int as the event ID.
 */
using System.Diagnostics;

namespace IXVEVO.TouchpointAnalyticsClient.Commons.Utils
{
    public static class EventLogUtils
    {
        public static void WriteEntryInEvents(string message, EventLogEntryType type, WindowsEventCodes code)
        {
            EventLog.WriteEntry(typeof(EventLogUtils).Assembly.GetName().Name, message, type, (int)code);
        }
    }
}
