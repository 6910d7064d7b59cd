/*
 * A mutable progress record: callers set Progress, MaxLimit, StartTime and the text fields. The
 * elapsed-time and percentage getters compute their values each time they are read, from the
 * current clock and these fields.
 */
using System;

namespace BrowserCleaner
{
    public class cProgressEventArg
    {
        // Progress in bytes
        long m_Progress;

        // Max limit
        long m_MaxLimit;

        // Elapsed seconds
        long m_SecElapsed;

        // Time elapsed
        string m_TimpElapsed;

        // Custom status
        string m_CustomStatus;

        // Holds the file name
        string m_FileName;

        // Holds the path
        string m_Path;

        public long Progress
        {
            get { return m_Progress; }
            set { m_Progress = value; }
        }

        /// <summary>
        /// Recomputed on every read and truncated to whole seconds; if StartTime is never set, it
        /// counts from DateTime.MinValue.
        /// </summary>
        public long SecElapsed
        {
            get
            {
                // Calculate the elapsed time
                TimeSpan tsExecution = DateTime.Now.Subtract(m_StartTime);
                m_SecElapsed = (long)tsExecution.TotalSeconds;
                return m_SecElapsed;
            }
        }

        /// <summary>
        /// Uses only the Hours component, so whole days are dropped; 1 day 2 h 3 min 4 s reads
        /// "02:03:04".
        /// </summary>
        public string TimpElapsed
        {
            get
            {
                // Calculate the elapsed time
                TimeSpan tsExecution = DateTime.Now.Subtract(m_StartTime);

                // Set the time spend
                m_TimpElapsed = tsExecution.Hours.ToString("00") + ":" + tsExecution.Minutes.ToString("00") + ":" + tsExecution.Seconds.ToString("00");
                return m_TimpElapsed;
            }
        }

        public string CustomStatus
        {
            get { return m_CustomStatus; }
            set { m_CustomStatus = value; }
        }


        DateTime m_StartTime;

        public DateTime StartTime
        {
            get { return m_StartTime; }
            set { m_StartTime = value; }
        }
        
        /// <summary>
        /// Integer percentage, truncated: Progress 250 with MaxLimit 1000 gives 25, and a MaxLimit
        /// of 0 gives 0.
        /// </summary>
        public int ProgressPercentage
        {
            get
            {
                // If divsion is posible
                if (m_MaxLimit != 0)
                {
                    return (int)((m_Progress * 100) / m_MaxLimit);
                }
                return 0;
            }
        }

        public long MaxLimit
        {
            get { return m_MaxLimit; }
            set { m_MaxLimit = value; }
        }

        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        /// <summary>
        /// The text fields start empty rather than null.
        /// </summary>
        public cProgressEventArg()
        {
            m_TimpElapsed=string.Empty;
            m_CustomStatus = string.Empty;
            m_FileName = string.Empty;
            m_Path = string.Empty;
        }
    }
}
