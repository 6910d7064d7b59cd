/*
 * Plain holders describing which kind of scheduled-task trigger to build: TriggerSettings carries
 * one flag per kind and a nested settings object for the one-time, daily and weekly cases.
 * CreateSchedule tests b_Daily first, then b_Once, then b_Weekly, so if several flags are set only
 * the first one found takes effect. b_Monthly, b_NoTask, Daily.Interval and Weekly.DaysOfWeek are
 * not read by CreateSchedule.
 */
using Microsoft.Win32.TaskScheduler;

namespace ScanEngine.Core
{
    public partial class cTaskScheduler
    {
        public class TriggerSettingsWeekly
        {
            /// <summary>
            /// One entry per weekday. The constructor sizes it to seven, but the setter accepts any
            /// array, including null.
            /// </summary>
            private bool[] _DaysOfWeek;

            public bool[] DaysOfWeek
            {
                get { return _DaysOfWeek; }
                set { _DaysOfWeek = value; }
            }

            public TriggerSettingsWeekly()
            {
                _DaysOfWeek = new bool[7];
            }
        }

        /// <summary>
        /// CreateSchedule copies Date into a TimeTrigger's StartBoundary and Active into its
        /// Enabled flag. Before they are set, Date is DateTime.MinValue and Active is false.
        /// </summary>
        public class TriggerSettingsOneTimeOnly
        {
            private System.DateTime _date;
            private bool _active;

            public System.DateTime Date
            {
                get { return _date; }
                set { _date = value; }
            }

            public bool Active
            {
                get { return _active; }
                set { _active = value; }
            }
        }

        public class TriggerSettingsDaily
        {
            private ushort _Interval;

            /// <summary>
            /// Being unsigned, the interval always lies between 0 and 65535.
            /// </summary>
            public ushort Interval
            {
                get { return _Interval; }
                set
                {
                    _Interval = value;
                    if (_Interval < 0)
                        _Interval = 0;
                }
            }
        }

        public class TriggerSettings
        {
            #region R_fields

            private bool m_b_Once;
            private bool m_b_Daily;
            private bool m_b_Monthly;
            private bool m_b_NoTask;
            private bool m_b_Weekly;
            private TriggerSettingsOneTimeOnly _OneTimeOnly;
            private TriggerSettingsDaily _Daily;
            private TriggerSettingsWeekly _Weekly;
            private int _iWeekCount;

            #endregion R_fields

            #region R_properties

            public bool b_Once
            {
                get { return m_b_Once; }
                set { m_b_Once = value; }
            }

            public bool b_Daily
            {
                get { return m_b_Daily; }
                set { m_b_Daily = value; }
            }

            public bool b_Weekly
            {
                get { return m_b_Weekly; }
                set { m_b_Weekly = value; }
            }

            public bool b_Monthly
            {
                get { return m_b_Monthly; }
                set { m_b_Monthly = value; }
            }

            public bool b_NoTask
            {
                get { return m_b_NoTask; }
                set { m_b_NoTask = value; }
            }

            /// <summary>
            /// CreateSchedule casts this value to DaysOfTheWeek, so it is a bit mask of weekdays
            /// rather than a count. For example, 34 is Monday (2) plus Friday (32), and the default
            /// 0 selects no day.
            /// </summary>
            public int iWeekCount
            {
                get { return _iWeekCount; }
                set { _iWeekCount = value; }
            }

            public TriggerSettingsOneTimeOnly OneTimeOnly
            {
                get { return _OneTimeOnly; }
                set { _OneTimeOnly = value; }
            }

            public TriggerSettingsDaily Daily
            {
                get { return _Daily; }
                set { _Daily = value; }
            }

            public TriggerSettingsWeekly Weekly
            {
                get { return _Weekly; }
                set { _Weekly = value; }
            }

            #endregion R_properties

            /// <summary>
            /// Creating the nested objects here lets callers set fields such as OneTimeOnly.Date
            /// directly, as ApplySchedule does, without null checks.
            /// </summary>
            public TriggerSettings()
            {
                _OneTimeOnly = new TriggerSettingsOneTimeOnly();
                _Daily = new TriggerSettingsDaily();
                _Weekly = new TriggerSettingsWeekly();
                _iWeekCount = 0;
            }
        }
    }
}
