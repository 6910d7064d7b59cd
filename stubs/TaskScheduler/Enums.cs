// Stand-in for the enumerations of the NuGet package Microsoft.Win32.TaskScheduler. The real
// package drives Windows' Task Scheduler service through COM, which these machines lack; this
// stand-in keeps registered tasks as files in a folder. Only the members the product names are
// here; the numbers are the Task Scheduler's own, because callers store and compare them.
using System;

namespace Microsoft.Win32.TaskScheduler
{
    /// <summary>Kind of a trigger. ucSettings stores the number (Time 1, Daily 2, Weekly 3).</summary>
    public enum TaskTriggerType
    {
        Time = 1,
        Daily = 2,
        Weekly = 3,
        Logon = 9,
    }

    /// <summary>Weekday flags of a weekly trigger.</summary>
    [Flags]
    public enum DaysOfTheWeek : short
    {
        Sunday = 0x01,
        Monday = 0x02,
        Tuesday = 0x04,
        Wednesday = 0x08,
        Thursday = 0x10,
        Friday = 0x20,
        Saturday = 0x40,
        // Not named by the code, but ucSettings compares the text of the all-days value with
        // "All", so the combined flag carries that name.
        All = 0x7F,
    }

    public enum TaskLogonType
    {
        InteractiveToken = 3,
        Group = 4,
    }

    public enum TaskRunLevel
    {
        Highest = 1,
    }

    public enum TaskActionType
    {
        Execute = 0,
    }

    public enum TaskState
    {
        Disabled = 1,
        Ready = 3,
        Running = 4,
    }
}
