// Stand-in for TaskService, TaskFolder, TaskCollection and Task of the NuGet package
// Microsoft.Win32.TaskScheduler. The real package drives Windows' Task Scheduler service through
// COM, which these machines lack; this stand-in keeps registered tasks as files in a folder
// (TaskStore.cs), so registering, listing, finding, reading back, enabling/disabling and deleting
// work across processes. Nothing runs the tasks: there is no scheduler service here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Win32.TaskScheduler
{
    public sealed class TaskService : IDisposable
    {
        private readonly string storeRoot;

        public TaskService()
        {
            storeRoot = TaskStore.RootDirectory();
        }

        public TaskFolder RootFolder => new TaskFolder(storeRoot, new string[0]);

        public TaskDefinition NewTask()
        {
            return new TaskDefinition();
        }

        /// <summary>The task at a path such as "Name" or "\Folder\Name", or null when there is none.</summary>
        public Task GetTask(string taskPath)
        {
            string[] parts = TaskStore.SplitPath(taskPath);
            if (parts.Length == 0)
                return null;
            var folder = new TaskFolder(storeRoot, parts.Take(parts.Length - 1).ToArray());
            return folder.Find(parts[parts.Length - 1]);
        }

        /// <summary>
        /// The folder at a path. "\" (and "" or null, which is what Path.GetDirectoryName gives
        /// for "\Name" under Mono) is the root folder.
        /// </summary>
        public TaskFolder GetFolder(string folderPath)
        {
            string[] parts = TaskStore.SplitPath(folderPath);
            if (parts.Length > 0 && !Directory.Exists(TaskStore.FolderDirectory(storeRoot, parts)))
                throw new DirectoryNotFoundException("No task folder " + folderPath + ".");
            return new TaskFolder(storeRoot, parts);
        }

        public void Dispose()
        {
        }
    }

    public sealed class TaskFolder
    {
        private readonly string storeRoot;
        private readonly string[] parts;

        internal TaskFolder(string storeRoot, string[] parts)
        {
            this.storeRoot = storeRoot;
            this.parts = parts;
        }

        private string FolderDir => TaskStore.FolderDirectory(storeRoot, parts);

        // Scheduler path of the folder: "\" for the root, "\A\B" below it.
        internal string Path => "\\" + string.Join("\\", parts);

        /// <summary>The tasks of this folder as they are stored now (a snapshot).</summary>
        public TaskCollection Tasks
        {
            get
            {
                var list = new List<Task>();
                foreach (string file in TaskStore.TaskFiles(FolderDir))
                {
                    if (TaskStore.TryLoad(file, out string name, out TaskDefinition td))
                        list.Add(new Task(this, name, td));
                }
                return new TaskCollection(list);
            }
        }

        /// <summary>
        /// Stores the definition under the name, replacing a task of that name (names compare
        /// without regard to case). Returns the task as registered.
        /// </summary>
        public Task RegisterTaskDefinition(string path, TaskDefinition definition)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException(nameof(path));
            if (definition == null)
                throw new ArgumentNullException(nameof(definition));
            TaskStore.Save(TaskStore.TaskFile(FolderDir, path), path, definition);
            return Find(path);
        }

        /// <summary>Removes the task; throws FileNotFoundException when there is none.</summary>
        public void DeleteTask(string name)
        {
            string file = TaskStore.TaskFile(FolderDir, name);
            if (!File.Exists(file))
                throw new FileNotFoundException("No task named " + name + ".", name);
            File.Delete(file);
        }

        internal Task Find(string name)
        {
            string file = TaskStore.TaskFile(FolderDir, name);
            if (File.Exists(file) && TaskStore.TryLoad(file, out string stored, out TaskDefinition td))
                return new Task(this, stored, td);
            return null;
        }

        internal void Save(string name, TaskDefinition definition)
        {
            TaskStore.Save(TaskStore.TaskFile(FolderDir, name), name, definition);
        }
    }

    public sealed class TaskCollection : IEnumerable<Task>, IDisposable
    {
        private readonly List<Task> items;

        internal TaskCollection(List<Task> items)
        {
            this.items = items;
        }

        public IEnumerator<Task> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }
    }

    public sealed class Task
    {
        private readonly TaskFolder folder;

        internal Task(TaskFolder folder, string name, TaskDefinition definition)
        {
            this.folder = folder;
            Name = name;
            Definition = definition;
        }

        public string Name { get; }

        /// <summary>Scheduler path, "\Name" for a task of the root folder.</summary>
        public string Path => folder.Path.TrimEnd('\\') + "\\" + Name;

        /// <summary>The definition as read; changes to it are kept only when it is registered again.</summary>
        public TaskDefinition Definition { get; }

        /// <summary>Setting it rewrites the stored task at once.</summary>
        public bool Enabled
        {
            get => Definition.Enabled;
            set
            {
                Definition.Enabled = value;
                TaskDefinition stored = folder.Find(Name)?.Definition;
                if (stored == null)
                    throw new FileNotFoundException("No task named " + Name + ".", Name);
                stored.Enabled = value;
                folder.Save(Name, stored);
            }
        }

        /// <summary>Disabled or Ready; never Running, since nothing starts the tasks.</summary>
        public TaskState State => Enabled ? TaskState.Ready : TaskState.Disabled;

        /// <summary>Earliest next start among the enabled triggers, or MinValue when there is none.</summary>
        public DateTime NextRunTime
        {
            get
            {
                if (!Enabled)
                    return DateTime.MinValue;
                DateTime now = DateTime.Now;
                DateTime best = DateTime.MinValue;
                foreach (Trigger t in Definition.Triggers)
                {
                    if (!t.Enabled)
                        continue;
                    DateTime next = t.NextAfter(now);
                    if (next != DateTime.MinValue && (best == DateTime.MinValue || next < best))
                        best = next;
                }
                return best;
            }
        }

        /// <summary>Nothing is running (no scheduler service), so there is nothing to stop.</summary>
        public void Stop()
        {
        }
    }
}
