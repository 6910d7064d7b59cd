// Stand-in for the Xceed.FileSystem namespace of Xceed Zip for .NET (commercial, not served here).
// Written from what cXceedZip calls: items on disk (DiskFile, DiskFolder) and their common bases
// (FileSystemItem, AbstractFile, AbstractFolder), copying a file or a folder's files to any other
// folder or file (disk or zip, see Zip.cs), and the byte progress event raised while copying.
// Disk paths may be written Windows style: on Linux a backslash is taken as a path separator and a
// trailing separator is dropped, so "C:\dir\" style folder names of the caller still work.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Xceed.FileSystem
{
    /// <summary>A file or folder on disk or in an archive.</summary>
    public abstract class FileSystemItem
    {
        public abstract string Name { get; }

        /// <summary>The full path, including the archive's own path for an item in a zip.</summary>
        public abstract string HostedFullName { get; }

        public abstract bool Exists { get; }

        /// <summary>The folder holding this item, or null for a root.</summary>
        public abstract AbstractFolder ParentFolder { get; }

        public abstract void Create();

        public abstract void Delete();

        /// <summary>Keeps the underlying store open across several operations (a zip is opened once
        /// for a whole copy instead of once per file). Disk items need nothing.</summary>
        internal virtual IDisposable Hold(bool write)
        {
            return NoHold.Instance;
        }

        public override string ToString()
        {
            return HostedFullName;
        }

        private sealed class NoHold : IDisposable
        {
            internal static readonly NoHold Instance = new NoHold();
            public void Dispose() { }
        }
    }

    public abstract class AbstractFile : FileSystemItem
    {
        public abstract Stream OpenRead();

        public abstract Stream OpenWrite(bool overwrite);

        internal abstract long Size { get; }

        /// <summary>Copies this file into a folder (keeping its name) or onto a file (taking that name).</summary>
        public void CopyTo(FileSystemEvents events, object userData, FileSystemItem destination, bool replaceExistingFiles)
        {
            AbstractFile target = TargetOf(destination);
            using (Hold(false))
            using (target.Hold(true))
            {
                if (!Exists)
                {
                    throw new FileNotFoundException("The file to copy does not exist: " + HostedFullName, HostedFullName);
                }
                new CopyRun(events, Size).Copy(this, target, replaceExistingFiles);
            }
        }

        /// <summary>CopyTo, then removes this file (from the archive when it is a zipped file).</summary>
        public void MoveTo(FileSystemEvents events, object userData, FileSystemItem destination, bool replaceExistingFiles)
        {
            CopyTo(events, userData, destination, replaceExistingFiles);
            Delete();
        }

        private AbstractFile TargetOf(FileSystemItem destination)
        {
            AbstractFolder folder = destination as AbstractFolder;
            if (folder != null)
            {
                return folder.FileChild(Name);
            }
            AbstractFile file = destination as AbstractFile;
            if (file == null)
            {
                throw new ArgumentNullException("destination");
            }
            return file;
        }
    }

    public abstract class AbstractFolder : FileSystemItem
    {
        public abstract bool IsRoot { get; }

        internal abstract AbstractFile[] ListFiles();

        internal abstract AbstractFolder[] ListFolders();

        internal abstract AbstractFile FileChild(string name);

        internal abstract AbstractFolder FolderChild(string name);

        /// <summary>The file at a path relative to this folder ("a\b.txt" or "a/b.txt"); it need not exist.</summary>
        public AbstractFile GetFile(string relativeName)
        {
            string[] parts = (relativeName ?? string.Empty).Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                throw new ArgumentException("No file name given.", "relativeName");
            }
            AbstractFolder folder = this;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                folder = folder.FolderChild(parts[i]);
            }
            return folder.FileChild(parts[parts.Length - 1]);
        }

        /// <summary>The files of this folder, and of all its sub-folders when recursive.</summary>
        public AbstractFile[] GetFiles(bool recursive)
        {
            using (Hold(false))
            {
                List<AbstractFile> files = new List<AbstractFile>();
                AddFiles(this, recursive, files);
                return files.ToArray();
            }
        }

        private static void AddFiles(AbstractFolder folder, bool recursive, List<AbstractFile> files)
        {
            files.AddRange(folder.ListFiles());
            if (recursive)
            {
                foreach (AbstractFolder sub in folder.ListFolders())
                {
                    AddFiles(sub, true, files);
                }
            }
        }

        /// <summary>Copies the files whose names match fileMask ("*.*", "*.txt", "a?.log"; empty means
        /// all) into destinationFolder; when recursive the sub-folders are copied too, keeping their
        /// layout. ByteProgression is raised as the bytes go, at least once per file.</summary>
        public void CopyFilesTo(FileSystemEvents events, object userData, AbstractFolder destinationFolder, bool recursive, bool replaceExistingFiles, string fileMask)
        {
            if (destinationFolder == null)
            {
                throw new ArgumentNullException("destinationFolder");
            }
            using (Hold(false))
            using (destinationFolder.Hold(true))
            {
                if (!Exists)
                {
                    throw new DirectoryNotFoundException("Nothing to copy from, it does not exist: " + HostedFullName);
                }
                if (!destinationFolder.Exists)
                {
                    destinationFolder.Create();
                }

                Regex mask = MaskRegex(fileMask);
                List<KeyValuePair<AbstractFile, AbstractFolder>> work = new List<KeyValuePair<AbstractFile, AbstractFolder>>();
                Collect(this, destinationFolder, recursive, mask, work);

                long total = 0;
                foreach (KeyValuePair<AbstractFile, AbstractFolder> item in work)
                {
                    total += item.Key.Size;
                }
                CopyRun run = new CopyRun(events, total);
                foreach (KeyValuePair<AbstractFile, AbstractFolder> item in work)
                {
                    run.Copy(item.Key, item.Value.FileChild(item.Key.Name), replaceExistingFiles);
                }
            }
        }

        private static void Collect(AbstractFolder source, AbstractFolder destination, bool recursive, Regex mask, List<KeyValuePair<AbstractFile, AbstractFolder>> work)
        {
            foreach (AbstractFile file in source.ListFiles())
            {
                if (mask == null || mask.IsMatch(file.Name))
                {
                    work.Add(new KeyValuePair<AbstractFile, AbstractFolder>(file, destination));
                }
            }
            if (recursive)
            {
                foreach (AbstractFolder sub in source.ListFolders())
                {
                    AbstractFolder target = destination.FolderChild(sub.Name);
                    if (!target.Exists)
                    {
                        target.Create();
                    }
                    Collect(sub, target, true, mask, work);
                }
            }
        }

        /// <summary>Windows-style mask to a regex; null when it matches every name.</summary>
        private static Regex MaskRegex(string fileMask)
        {
            string mask = (fileMask ?? string.Empty).Trim();
            if (mask.Length == 0 || mask == "*" || mask == "*.*")
            {
                return null;
            }
            string pattern = Regex.Escape(mask).Replace("\\*", ".*").Replace("\\?", ".");
            return new Regex("^" + pattern + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
    }

    /// <summary>One copy operation: moves the bytes and reports the running totals.</summary>
    internal sealed class CopyRun
    {
        private readonly FileSystemEvents m_events;
        private long m_total;
        private long m_done;

        internal CopyRun(FileSystemEvents events, long total)
        {
            m_events = events;
            m_total = total;
        }

        internal void Copy(AbstractFile source, AbstractFile target, bool replaceExisting)
        {
            if (!replaceExisting && target.Exists)
            {
                throw new IOException("The file already exists: " + target.HostedFullName);
            }
            using (Stream input = source.OpenRead())
            using (Stream output = target.OpenWrite(true))
            {
                byte[] buffer = new byte[81920];
                bool reported = false;
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    m_done += read;
                    Report(source);
                    reported = true;
                }
                if (!reported)
                {
                    Report(source);
                }
            }
        }

        private void Report(AbstractFile current)
        {
            if (m_done > m_total)
            {
                m_total = m_done;
            }
            if (m_events != null)
            {
                m_events.OnByteProgression(new ByteProgressionEventArgs(current, new ByteCounts(m_total, m_done)));
            }
        }
    }

    public class DiskFile : AbstractFile
    {
        internal readonly string Path;

        public DiskFile(string fullName)
        {
            Path = DiskPath.Normalize(fullName);
        }

        public override string Name { get { return System.IO.Path.GetFileName(Path); } }
        public override string HostedFullName { get { return Path; } }
        public override bool Exists { get { return File.Exists(Path); } }

        public override AbstractFolder ParentFolder
        {
            get
            {
                string parent = System.IO.Path.GetDirectoryName(Path);
                return parent == null ? null : new DiskFolder(parent);
            }
        }

        internal override long Size { get { return new FileInfo(Path).Length; } }

        public override void Create()
        {
            OpenWrite(false).Dispose();
        }

        public override void Delete()
        {
            if (File.Exists(Path))
            {
                File.SetAttributes(Path, FileAttributes.Normal);
                File.Delete(Path);
            }
        }

        public override Stream OpenRead()
        {
            return new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public override Stream OpenWrite(bool overwrite)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
            if (overwrite && File.Exists(Path))
            {
                File.SetAttributes(Path, FileAttributes.Normal);
            }
            return new FileStream(Path, overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.Write, FileShare.None);
        }
    }

    public class DiskFolder : AbstractFolder
    {
        internal readonly string Path;

        public DiskFolder(string fullName)
        {
            Path = DiskPath.Normalize(fullName);
        }

        public override string Name { get { return System.IO.Path.GetFileName(Path); } }
        public override string HostedFullName { get { return Path; } }
        public override bool Exists { get { return Directory.Exists(Path); } }
        public override bool IsRoot { get { return System.IO.Path.GetDirectoryName(Path) == null; } }

        public override AbstractFolder ParentFolder
        {
            get
            {
                string parent = System.IO.Path.GetDirectoryName(Path);
                return parent == null ? null : new DiskFolder(parent);
            }
        }

        public override void Create()
        {
            Directory.CreateDirectory(Path);
        }

        public override void Delete()
        {
            if (Directory.Exists(Path))
            {
                Directory.Delete(Path, true);
            }
        }

        internal override AbstractFile[] ListFiles()
        {
            string[] paths = Directory.GetFiles(Path);
            Array.Sort(paths, StringComparer.Ordinal);
            return Array.ConvertAll(paths, p => (AbstractFile)new DiskFile(p));
        }

        internal override AbstractFolder[] ListFolders()
        {
            string[] paths = Directory.GetDirectories(Path);
            Array.Sort(paths, StringComparer.Ordinal);
            return Array.ConvertAll(paths, p => (AbstractFolder)new DiskFolder(p));
        }

        internal override AbstractFile FileChild(string name)
        {
            return new DiskFile(System.IO.Path.Combine(Path, name));
        }

        internal override AbstractFolder FolderChild(string name)
        {
            return new DiskFolder(System.IO.Path.Combine(Path, name));
        }
    }

    internal static class DiskPath
    {
        internal static string Normalize(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (Path.DirectorySeparatorChar == '/')
            {
                path = path.Replace('\\', '/');
            }
            path = Path.GetFullPath(path);
            string root = Path.GetPathRoot(path) ?? string.Empty;
            return path.Length > root.Length ? path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) : path;
        }
    }

    /// <summary>The events a copy raises. ZipEvents (Xceed.Zip) adds the archive's own.</summary>
    public class FileSystemEvents
    {
        public event ByteProgressionEventHandler ByteProgression;

        internal void OnByteProgression(ByteProgressionEventArgs e)
        {
            ByteProgressionEventHandler handler = ByteProgression;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }

    public delegate void ByteProgressionEventHandler(object sender, ByteProgressionEventArgs e);

    public class ByteProgressionEventArgs : EventArgs
    {
        internal ByteProgressionEventArgs(FileSystemItem currentItem, ByteCounts allFilesBytes)
        {
            CurrentItem = currentItem;
            AllFilesBytes = allFilesBytes;
        }

        /// <summary>The file being copied.</summary>
        public FileSystemItem CurrentItem { get; private set; }

        /// <summary>Bytes of all files of the operation: total and copied so far.</summary>
        public ByteCounts AllFilesBytes { get; private set; }
    }

    public class ByteCounts
    {
        internal ByteCounts(long total, long processed)
        {
            Total = total;
            Processed = processed;
        }

        public long Total { get; private set; }
        public long Processed { get; private set; }

        /// <summary>0 to 100; 100 when there is nothing to copy.</summary>
        public int Percent { get { return Total <= 0 ? 100 : (int)(Processed * 100 / Total); } }
    }

    /// <summary>Only named by a handler the caller never attaches, so it carries nothing and is
    /// never raised.</summary>
    public class ItemProgressionEventArgs : EventArgs
    {
    }
}
