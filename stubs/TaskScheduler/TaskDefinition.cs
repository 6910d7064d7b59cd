// Stand-in for the task definition classes of the NuGet package Microsoft.Win32.TaskScheduler.
// The real package drives Windows' Task Scheduler service through COM, which these machines
// lack; this stand-in keeps registered tasks as files in a folder. A definition is plain data
// until a folder registers it (TaskFolder.RegisterTaskDefinition writes it to its file).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.Win32.TaskScheduler
{
    public sealed class TaskDefinition
    {
        internal TaskDefinition()
        {
            Principal = new TaskPrincipal();
            Settings = new TaskSettings();
            RegistrationInfo = new TaskRegistrationInfo();
            Triggers = new TriggerCollection();
            Actions = new ActionCollection();
            Enabled = true;
        }

        public TaskPrincipal Principal { get; }
        public TaskSettings Settings { get; }
        public TaskRegistrationInfo RegistrationInfo { get; }
        public TriggerCollection Triggers { get; }
        public ActionCollection Actions { get; }

        // Whether the task may run; set through Task.Enabled, kept when the definition is
        // registered again (cStartupManager re-registers t.Definition after t.Enabled = false).
        internal bool Enabled { get; set; }
    }

    public sealed class TaskPrincipal
    {
        public TaskLogonType LogonType { get; set; } = TaskLogonType.InteractiveToken;
        public TaskRunLevel RunLevel { get; set; }
        public string GroupId { get; set; }
    }

    public sealed class TaskSettings
    {
        public ProcessPriorityClass Priority { get; set; } = ProcessPriorityClass.Normal;
        public bool DisallowStartIfOnBatteries { get; set; } = true;
        public bool StopIfGoingOnBatteries { get; set; } = true;
    }

    public sealed class TaskRegistrationInfo
    {
        public string Description { get; set; }
    }

    public abstract class Action
    {
        public abstract TaskActionType ActionType { get; }
    }

    /// <summary>Starts a program: the only kind of action the product makes.</summary>
    public sealed class ExecAction : Action
    {
        public ExecAction(string path, string arguments, string workingDirectory = null)
        {
            Path = path;
            Arguments = arguments;
            WorkingDirectory = workingDirectory;
        }

        public override TaskActionType ActionType => TaskActionType.Execute;
        public string Path { get; set; }
        public string Arguments { get; set; }
        internal string WorkingDirectory { get; set; }

        /// <summary>The command line; ucSettings looks for the scan switch in this text.</summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(Arguments) ? (Path ?? string.Empty) : Path + " " + Arguments;
        }
    }

    public sealed class ActionCollection : IEnumerable<Action>
    {
        private readonly List<Action> items = new List<Action>();

        public int Count => items.Count;

        public Action this[int index] => items[index];

        public void Add(Action action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            items.Add(action);
        }

        public IEnumerator<Action> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
