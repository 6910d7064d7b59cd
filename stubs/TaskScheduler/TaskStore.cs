// Stand-in storage for the NuGet package Microsoft.Win32.TaskScheduler. The real package asks
// Windows' Task Scheduler service (through COM, which these machines lack) to keep the tasks;
// here each registered task is one XML file in a folder, so every process sees the same tasks.
// Folder: $TASKSCHEDULER_STORE if set, else <ApplicationData>/TaskScheduler. A task folder below
// the root is a sub-directory. File names are the lower-cased task name, escaped, because task
// names are not case-sensitive on Windows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Win32.TaskScheduler
{
    internal static class TaskStore
    {
        private const string Extension = ".task.xml";

        public static string RootDirectory()
        {
            string dir = Environment.GetEnvironmentVariable("TASKSCHEDULER_STORE");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TaskScheduler");
            return dir;
        }

        /// <summary>Splits a scheduler path ("\a\b", "/a/b", "a\b") into its parts; root gives none.</summary>
        public static string[] SplitPath(string path)
        {
            return (path ?? string.Empty).Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static string FolderDirectory(string root, string[] folderParts)
        {
            string dir = root;
            foreach (string part in folderParts)
                dir = Path.Combine(dir, Escape(part.ToLowerInvariant()));
            return dir;
        }

        public static string TaskFile(string folderDirectory, string taskName)
        {
            return Path.Combine(folderDirectory, Escape(taskName.ToLowerInvariant()) + Extension);
        }

        public static IEnumerable<string> TaskFiles(string folderDirectory)
        {
            if (!Directory.Exists(folderDirectory))
                return Enumerable.Empty<string>();
            return Directory.GetFiles(folderDirectory, "*" + Extension).OrderBy(f => f, StringComparer.Ordinal);
        }

        // Keeps letters, digits, space, '.', '_' and '-'; everything else becomes %XXXX.
        private static string Escape(string name)
        {
            var sb = new StringBuilder();
            foreach (char c in name)
            {
                if (char.IsLetterOrDigit(c) || c == ' ' || c == '_' || c == '-' || (c == '.' && sb.Length > 0))
                    sb.Append(c);
                else
                    sb.Append('%').Append(((int)c).ToString("X4"));
            }
            return sb.ToString();
        }

        // ---- writing ----

        public static void Save(string file, string name, TaskDefinition td)
        {
            var root = new XElement("Task",
                new XAttribute("Name", name),
                new XElement("Enabled", td.Enabled),
                new XElement("Description", td.RegistrationInfo.Description ?? string.Empty),
                new XElement("Principal",
                    new XElement("LogonType", (int)td.Principal.LogonType),
                    new XElement("RunLevel", (int)td.Principal.RunLevel),
                    new XElement("GroupId", td.Principal.GroupId ?? string.Empty)),
                new XElement("Settings",
                    new XElement("Priority", (int)td.Settings.Priority),
                    new XElement("DisallowStartIfOnBatteries", td.Settings.DisallowStartIfOnBatteries),
                    new XElement("StopIfGoingOnBatteries", td.Settings.StopIfGoingOnBatteries)),
                new XElement("Triggers", td.Triggers.Select(SaveTrigger)),
                new XElement("Actions", td.Actions.OfType<ExecAction>().Select(a =>
                    new XElement("Exec",
                        new XElement("Path", a.Path ?? string.Empty),
                        new XElement("Arguments", a.Arguments ?? string.Empty),
                        new XElement("WorkingDirectory", a.WorkingDirectory ?? string.Empty)))));

            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Written beside the target and moved over it, so another process never reads half a file.
            string temp = file + "." + Process.GetCurrentProcess().Id + ".tmp";
            new XDocument(root).Save(temp);
            if (File.Exists(file))
                File.Replace(temp, file, null);
            else
                File.Move(temp, file);
        }

        private static XElement SaveTrigger(Trigger t)
        {
            var e = new XElement("Trigger",
                new XAttribute("Type", (int)t.TriggerType),
                new XElement("Enabled", t.Enabled),
                new XElement("StartBoundary", XmlConvert.ToString(t.StartBoundary, XmlDateTimeSerializationMode.RoundtripKind)),
                new XElement("RepetitionInterval", t.Repetition.Interval.Ticks),
                new XElement("RepetitionDuration", t.Repetition.Duration.Ticks));
            if (t is WeeklyTrigger w)
                e.Add(new XElement("DaysOfWeek", (int)w.DaysOfWeek));
            if (t is LogonTrigger l)
                e.Add(new XElement("UserId", l.UserId ?? string.Empty));
            return e;
        }

        // ---- reading ----

        /// <summary>Reads one task file; returns false (and no definition) when it cannot be read.</summary>
        public static bool TryLoad(string file, out string name, out TaskDefinition td)
        {
            name = null;
            td = null;
            try
            {
                XElement root = XDocument.Load(file).Root;
                var d = new TaskDefinition();
                d.Enabled = (bool)root.Element("Enabled");
                d.RegistrationInfo.Description = NullIfEmpty((string)root.Element("Description"));

                XElement p = root.Element("Principal");
                d.Principal.LogonType = (TaskLogonType)(int)p.Element("LogonType");
                d.Principal.RunLevel = (TaskRunLevel)(int)p.Element("RunLevel");
                d.Principal.GroupId = NullIfEmpty((string)p.Element("GroupId"));

                XElement s = root.Element("Settings");
                d.Settings.Priority = (ProcessPriorityClass)(int)s.Element("Priority");
                d.Settings.DisallowStartIfOnBatteries = (bool)s.Element("DisallowStartIfOnBatteries");
                d.Settings.StopIfGoingOnBatteries = (bool)s.Element("StopIfGoingOnBatteries");

                foreach (XElement t in root.Element("Triggers").Elements("Trigger"))
                    d.Triggers.Add(LoadTrigger(t));

                foreach (XElement a in root.Element("Actions").Elements("Exec"))
                    d.Actions.Add(new ExecAction((string)a.Element("Path"), (string)a.Element("Arguments"),
                        NullIfEmpty((string)a.Element("WorkingDirectory"))));

                name = (string)root.Attribute("Name");
                td = d;
                return name != null;
            }
            catch (Exception)
            {
                // Unreadable or foreign file: not a task.
                return false;
            }
        }

        private static Trigger LoadTrigger(XElement e)
        {
            Trigger t = Trigger.CreateTrigger((TaskTriggerType)(int)e.Attribute("Type"));
            t.Enabled = (bool)e.Element("Enabled");
            t.StartBoundary = XmlConvert.ToDateTime((string)e.Element("StartBoundary"), XmlDateTimeSerializationMode.RoundtripKind);
            t.Repetition.Interval = TimeSpan.FromTicks((long)e.Element("RepetitionInterval"));
            t.Repetition.Duration = TimeSpan.FromTicks((long)e.Element("RepetitionDuration"));
            if (t is WeeklyTrigger w)
                w.DaysOfWeek = (DaysOfTheWeek)(short)(int)e.Element("DaysOfWeek");
            if (t is LogonTrigger l)
                l.UserId = NullIfEmpty((string)e.Element("UserId"));
            return t;
        }

        private static string NullIfEmpty(string s)
        {
            return string.IsNullOrEmpty(s) ? null : s;
        }
    }
}
