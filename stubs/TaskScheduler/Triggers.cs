// Stand-in for the trigger classes of the NuGet package Microsoft.Win32.TaskScheduler. The real
// package drives Windows' Task Scheduler service through COM, which these machines lack; this
// stand-in keeps registered tasks as files in a folder. Triggers here only hold their values;
// nothing fires them (there is no scheduler service).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Win32.TaskScheduler
{
    /// <summary>Repeat interval and window of a trigger (cTaskScheduler.CreateSchedule).</summary>
    public sealed class RepetitionPattern
    {
        public TimeSpan Interval { get; set; }
        public TimeSpan Duration { get; set; }
    }

    public abstract class Trigger : IDisposable
    {
        protected Trigger(TaskTriggerType type)
        {
            TriggerType = type;
            Enabled = true;
            Repetition = new RepetitionPattern();
        }

        public TaskTriggerType TriggerType { get; }
        public DateTime StartBoundary { get; set; }
        public bool Enabled { get; set; }
        public RepetitionPattern Repetition { get; }

        /// <summary>Makes an empty trigger of the given kind (cScanSettings asks for Logon).</summary>
        public static Trigger CreateTrigger(TaskTriggerType triggerType)
        {
            switch (triggerType)
            {
                case TaskTriggerType.Time: return new TimeTrigger();
                case TaskTriggerType.Daily: return new DailyTrigger();
                case TaskTriggerType.Weekly: return new WeeklyTrigger();
                case TaskTriggerType.Logon: return new LogonTrigger();
                default: throw new NotSupportedException("Trigger type " + triggerType + " is not supported.");
            }
        }

        /// <summary>Holds no resources; callers wrap triggers in using blocks.</summary>
        public void Dispose()
        {
        }

        /// <summary>Next time this trigger would start the task after <paramref name="now"/>, or MinValue.</summary>
        internal virtual DateTime NextAfter(DateTime now)
        {
            return DateTime.MinValue;
        }
    }

    public sealed class TimeTrigger : Trigger
    {
        public TimeTrigger() : base(TaskTriggerType.Time) { }

        internal override DateTime NextAfter(DateTime now)
        {
            return StartBoundary > now ? StartBoundary : DateTime.MinValue;
        }
    }

    public sealed class DailyTrigger : Trigger
    {
        public DailyTrigger() : base(TaskTriggerType.Daily) { }

        internal override DateTime NextAfter(DateTime now)
        {
            if (StartBoundary > now)
                return StartBoundary;
            DateTime next = now.Date + StartBoundary.TimeOfDay;
            return next > now ? next : next.AddDays(1);
        }
    }

    public sealed class WeeklyTrigger : Trigger
    {
        public WeeklyTrigger() : base(TaskTriggerType.Weekly) { }

        public DaysOfTheWeek DaysOfWeek { get; set; }

        internal override DateTime NextAfter(DateTime now)
        {
            DateTime from = StartBoundary > now ? StartBoundary.Date : now.Date;
            for (int i = 0; i < 8; i++)
            {
                DateTime day = from.AddDays(i);
                DateTime at = day + StartBoundary.TimeOfDay;
                short flag = (short)(1 << (int)day.DayOfWeek);
                if (((short)DaysOfWeek & flag) != 0 && at > now && at >= StartBoundary)
                    return at;
            }
            return DateTime.MinValue;
        }
    }

    public sealed class LogonTrigger : Trigger
    {
        public LogonTrigger() : base(TaskTriggerType.Logon) { }

        /// <summary>Account whose logon starts the task (cStartupManager, current user).</summary>
        public string UserId { get; set; }
    }

    public sealed class TriggerCollection : IEnumerable<Trigger>
    {
        private readonly List<Trigger> items = new List<Trigger>();

        public Trigger this[int index] => items[index];

        public void Add(Trigger trigger)
        {
            if (trigger == null)
                throw new ArgumentNullException(nameof(trigger));
            items.Add(trigger);
        }

        public IEnumerator<Trigger> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
