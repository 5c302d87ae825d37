// Stand-in for the maker's diagnostics library (Norrano.Diagnostics), which can't be had: each call
// writes one line to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace Norrano.Diagnostics
{
    public static class DebugConsole
    {
        public static void WriteLine(Exception e, EventLogEntryType entryType)
        {
            Trace.WriteLine(string.Format("{0}: {1}", entryType, e));
        }
    }

    public static class DebugTickCount
    {
        public static void Write(string name, double milliseconds)
        {
            Trace.WriteLine(string.Format("{0}: {1} ms", name, milliseconds));
        }
    }
}
