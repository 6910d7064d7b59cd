// Stand-in for the Xceed.Zip namespace of Xceed Zip for .NET, a commercial library that is not served
// here. Written from what cXceedZip calls, over System.IO.Compression: a ZipArchive is the root folder
// of a zip file on disk; its ZippedFolder and ZippedFile items take part in the copies of
// FileSystem.cs, so files and folders are really added, listed, extracted, moved out and deleted,
// and an entry's stream can be read or written.
// Limits of the stand-in:
// - System.IO.Compression cannot encrypt or decrypt. DefaultEncryptionPassword and
//   DefaultDecryptionPassword are accepted and kept, but entries are written UNENCRYPTED and read as
//   plain entries (an archive encrypted by the real library cannot be read).
// - The licence key is accepted and kept; nothing is checked.
// - TempFolder is kept but not used (System.IO.Compression keeps its updates in memory).
// - Archives span no disks, so ZipEvents.DiskRequired is never raised.
// - The zip itself must be a DiskFile (a zip inside a zip is not supported).
using System;
using System.Collections.Generic;
using System.IO;
using Xceed.Compression;
using Xceed.FileSystem;
using SysZip = System.IO.Compression.ZipArchive;
using SysLevel = System.IO.Compression.CompressionLevel;
using ZipArchiveEntry = System.IO.Compression.ZipArchiveEntry;
using ZipArchiveMode = System.IO.Compression.ZipArchiveMode;

namespace Xceed.Zip
{
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }

    /// <summary>The root folder of a zip file. Nothing is read until it is used; each use opens the
    /// file and closes it again, so the object may simply be dropped.</summary>
    public class ZipArchive : AbstractFolder
    {
        private readonly DiskFile m_host;
        private SysZip m_zip;
        private Stream m_stream;
        private bool m_writable;
        private int m_holds;

        public ZipArchive(AbstractFile zipFile)
        {
            if (zipFile == null)
            {
                throw new ArgumentNullException("zipFile");
            }
            m_host = zipFile as DiskFile;
            if (m_host == null)
            {
                throw new NotSupportedException("This stand-in keeps zip archives in disk files only.");
            }
            DefaultCompressionLevel = CompressionLevel.Normal;
        }

        public AbstractFolder TempFolder { get; set; }
        public CompressionLevel DefaultCompressionLevel { get; set; }
        /// <summary>Kept only: entries are written unencrypted (see the top of this file).</summary>
        public string DefaultEncryptionPassword { get; set; }
        /// <summary>Kept only: entries are read as plain entries (see the top of this file).</summary>
        public string DefaultDecryptionPassword { get; set; }

        public override string Name { get { return m_host.Name; } }
        public override string HostedFullName { get { return m_host.HostedFullName; } }
        public override bool Exists { get { return m_zip != null || m_host.Exists; } }
        public override AbstractFolder ParentFolder { get { return null; } }
        public override bool IsRoot { get { return true; } }

        /// <summary>Makes an empty zip file if there is none.</summary>
        public override void Create()
        {
            Hold(true).Dispose();
        }

        /// <summary>Removes every entry; the zip file itself stays.</summary>
        public override void Delete()
        {
            DeleteUnder(string.Empty);
        }

        internal override AbstractFile[] ListFiles() { return FilesUnder(string.Empty); }
        internal override AbstractFolder[] ListFolders() { return FoldersUnder(string.Empty); }
        internal override AbstractFile FileChild(string name) { return new ZippedFile(this, name); }
        internal override AbstractFolder FolderChild(string name) { return new ZippedFolder(this, name + "/"); }

        // ---- Access to the zip file (shared by the zipped items) ----

        internal override IDisposable Hold(bool write)
        {
            if (!write && m_zip == null && !m_host.Exists)
            {
                return base.Hold(false);
            }
            Acquire(write);
            return new Release(this);
        }

        private void Acquire(bool write)
        {
            if (m_zip != null && write && !m_writable)
            {
                Close(); // opened for reading, reopened below for update
            }
            if (m_zip == null)
            {
                string path = m_host.Path;
                if (write)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    m_stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                else
                {
                    m_stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                try
                {
                    m_zip = new SysZip(m_stream, write ? ZipArchiveMode.Update : ZipArchiveMode.Read);
                }
                catch
                {
                    m_stream.Dispose();
                    m_stream = null;
                    throw;
                }
                m_writable = write;
            }
            m_holds++;
        }

        private void ReleaseOne()
        {
            if (--m_holds == 0)
            {
                Close();
            }
        }

        private void Close()
        {
            try
            {
                if (m_zip != null)
                {
                    m_zip.Dispose(); // writes the archive in update mode
                }
            }
            finally
            {
                if (m_stream != null)
                {
                    m_stream.Dispose();
                }
                m_zip = null;
                m_stream = null;
            }
        }

        private sealed class Release : IDisposable
        {
            private ZipArchive m_archive;
            internal Release(ZipArchive archive) { m_archive = archive; }
            public void Dispose()
            {
                if (m_archive != null)
                {
                    m_archive.ReleaseOne();
                    m_archive = null;
                }
            }
        }

        private T Read<T>(Func<SysZip, T> work, T whenMissing)
        {
            if (m_zip == null && !m_host.Exists)
            {
                return whenMissing;
            }
            Acquire(false);
            try { return work(m_zip); }
            finally { ReleaseOne(); }
        }

        private void Write(Action<SysZip> work)
        {
            Acquire(true);
            try { work(m_zip); }
            finally { ReleaseOne(); }
        }

        /// <summary>Entry names use '/', without a leading one; a folder entry ends with '/'.</summary>
        internal static string Clean(string name)
        {
            return name.Replace('\\', '/').TrimStart('/');
        }

        private static bool IsUnder(string entryName, string prefix)
        {
            return entryName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }

        private static ZipArchiveEntry Find(SysZip zip, string name)
        {
            foreach (ZipArchiveEntry entry in zip.Entries)
            {
                if (string.Equals(Clean(entry.FullName), name, StringComparison.OrdinalIgnoreCase))
                {
                    return entry;
                }
            }
            return null;
        }

        internal bool HasEntry(string name)
        {
            return Read(z => Find(z, name) != null, false);
        }

        internal long EntryLength(string name)
        {
            return Read(z => { ZipArchiveEntry e = Find(z, name); return e == null ? 0L : e.Length; }, 0L);
        }

        internal bool HasAnyUnder(string prefix)
        {
            return Read(z =>
            {
                foreach (ZipArchiveEntry entry in z.Entries)
                {
                    if (IsUnder(Clean(entry.FullName), prefix)) return true;
                }
                return false;
            }, false);
        }

        internal AbstractFile[] FilesUnder(string prefix)
        {
            return Read(z =>
            {
                List<AbstractFile> files = new List<AbstractFile>();
                foreach (ZipArchiveEntry entry in z.Entries)
                {
                    string name = Clean(entry.FullName);
                    if (name.Length > prefix.Length && IsUnder(name, prefix) && name.IndexOf('/', prefix.Length) < 0)
                    {
                        files.Add(new ZippedFile(this, name));
                    }
                }
                return files.ToArray();
            }, new AbstractFile[0]);
        }

        internal AbstractFolder[] FoldersUnder(string prefix)
        {
            return Read(z =>
            {
                List<AbstractFolder> folders = new List<AbstractFolder>();
                HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (ZipArchiveEntry entry in z.Entries)
                {
                    string name = Clean(entry.FullName);
                    int slash = name.Length > prefix.Length && IsUnder(name, prefix) ? name.IndexOf('/', prefix.Length) : -1;
                    if (slash > prefix.Length && seen.Add(name.Substring(0, slash + 1)))
                    {
                        folders.Add(new ZippedFolder(this, name.Substring(0, slash + 1)));
                    }
                }
                return folders.ToArray();
            }, new AbstractFolder[0]);
        }

        internal void DeleteEntry(string name)
        {
            if (!Exists) return;
            Write(z =>
            {
                ZipArchiveEntry entry = Find(z, name);
                if (entry != null) entry.Delete();
            });
        }

        internal void DeleteUnder(string prefix)
        {
            if (!Exists) return;
            Write(z =>
            {
                List<ZipArchiveEntry> doomed = new List<ZipArchiveEntry>();
                foreach (ZipArchiveEntry entry in z.Entries)
                {
                    if (IsUnder(Clean(entry.FullName), prefix)) doomed.Add(entry);
                }
                foreach (ZipArchiveEntry entry in doomed) entry.Delete();
            });
        }

        internal void CreateFolderEntry(string prefix)
        {
            Write(z =>
            {
                foreach (ZipArchiveEntry entry in z.Entries)
                {
                    if (IsUnder(Clean(entry.FullName), prefix)) return;
                }
                z.CreateEntry(prefix);
            });
        }

        /// <summary>A stream on one entry; the zip stays open until the stream is closed.</summary>
        internal Stream OpenEntry(string name, bool write, bool overwrite)
        {
            Acquire(write);
            try
            {
                ZipArchiveEntry entry = Find(m_zip, name);
                if (write)
                {
                    if (entry != null)
                    {
                        if (!overwrite) throw new IOException("The archive already holds " + name);
                        entry.Delete();
                    }
                    entry = m_zip.CreateEntry(name, DefaultCompressionLevel == CompressionLevel.Lowest ? SysLevel.Fastest : SysLevel.Optimal);
                }
                else if (entry == null)
                {
                    throw new FileNotFoundException("The archive holds no " + name, name);
                }
                return new EntryStream(entry.Open(), new Release(this));
            }
            catch
            {
                ReleaseOne();
                throw;
            }
        }

        private sealed class EntryStream : Stream
        {
            private readonly Stream m_inner;
            private readonly IDisposable m_release;

            internal EntryStream(Stream inner, IDisposable release)
            {
                m_inner = inner;
                m_release = release;
            }

            public override bool CanRead { get { return m_inner.CanRead; } }
            public override bool CanSeek { get { return m_inner.CanSeek; } }
            public override bool CanWrite { get { return m_inner.CanWrite; } }
            public override long Length { get { return m_inner.Length; } }
            public override long Position { get { return m_inner.Position; } set { m_inner.Position = value; } }
            public override void Flush() { m_inner.Flush(); }
            public override int Read(byte[] buffer, int offset, int count) { return m_inner.Read(buffer, offset, count); }
            public override void Write(byte[] buffer, int offset, int count) { m_inner.Write(buffer, offset, count); }
            public override long Seek(long offset, SeekOrigin origin) { return m_inner.Seek(offset, origin); }
            public override void SetLength(long value) { m_inner.SetLength(value); }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    try { m_inner.Dispose(); }
                    finally { m_release.Dispose(); }
                }
                base.Dispose(disposing);
            }
        }
    }

    /// <summary>A file in a zip, named by its path in the archive ("a/b.txt"); it need not exist yet.</summary>
    public class ZippedFile : AbstractFile
    {
        private readonly ZipArchive m_archive;
        private readonly string m_name;

        internal ZippedFile(ZipArchive archive, string name)
        {
            m_archive = archive;
            m_name = ZipArchive.Clean(name);
        }

        public override string Name { get { return m_name.Substring(m_name.LastIndexOf('/') + 1); } }

        public override string HostedFullName
        {
            get { return m_archive.HostedFullName + Path.DirectorySeparatorChar + m_name.Replace('/', Path.DirectorySeparatorChar); }
        }

        public override bool Exists { get { return m_archive.HasEntry(m_name); } }

        public override AbstractFolder ParentFolder
        {
            get
            {
                int slash = m_name.LastIndexOf('/');
                return slash < 0 ? (AbstractFolder)m_archive : new ZippedFolder(m_archive, m_name.Substring(0, slash + 1));
            }
        }

        internal override long Size { get { return m_archive.EntryLength(m_name); } }

        internal override IDisposable Hold(bool write) { return m_archive.Hold(write); }

        public override void Create() { OpenWrite(false).Dispose(); }
        public override void Delete() { m_archive.DeleteEntry(m_name); }
        public override Stream OpenRead() { return m_archive.OpenEntry(m_name, false, false); }
        public override Stream OpenWrite(bool overwrite) { return m_archive.OpenEntry(m_name, true, overwrite); }
    }

    /// <summary>A folder in a zip, named by its path prefix in the archive ("a/b/").</summary>
    public class ZippedFolder : AbstractFolder
    {
        private readonly ZipArchive m_archive;
        private readonly string m_prefix;

        internal ZippedFolder(ZipArchive archive, string prefix)
        {
            m_archive = archive;
            m_prefix = ZipArchive.Clean(prefix);
        }

        public override string Name
        {
            get
            {
                string trimmed = m_prefix.TrimEnd('/');
                return trimmed.Substring(trimmed.LastIndexOf('/') + 1);
            }
        }

        public override string HostedFullName
        {
            get { return m_archive.HostedFullName + Path.DirectorySeparatorChar + m_prefix.TrimEnd('/').Replace('/', Path.DirectorySeparatorChar); }
        }

        public override bool Exists { get { return m_archive.HasAnyUnder(m_prefix); } }
        public override bool IsRoot { get { return false; } }

        public override AbstractFolder ParentFolder
        {
            get
            {
                int slash = m_prefix.TrimEnd('/').LastIndexOf('/');
                return slash < 0 ? (AbstractFolder)m_archive : new ZippedFolder(m_archive, m_prefix.Substring(0, slash + 1));
            }
        }

        internal override IDisposable Hold(bool write) { return m_archive.Hold(write); }

        public override void Create() { m_archive.CreateFolderEntry(m_prefix); }
        public override void Delete() { m_archive.DeleteUnder(m_prefix); }

        internal override AbstractFile[] ListFiles() { return m_archive.FilesUnder(m_prefix); }
        internal override AbstractFolder[] ListFolders() { return m_archive.FoldersUnder(m_prefix); }
        internal override AbstractFile FileChild(string name) { return new ZippedFile(m_archive, m_prefix + name); }
        internal override AbstractFolder FolderChild(string name) { return new ZippedFolder(m_archive, m_prefix + name + "/"); }
    }

    /// <summary>The events of a zip operation: those of FileSystemEvents plus DiskRequired.</summary>
    public class ZipEvents : FileSystemEvents
    {
        /// <summary>For archives spanning several disks; never raised here (see the top of this file).</summary>
        public event DiskRequiredEventHandler DiskRequired;
    }

    public delegate void DiskRequiredEventHandler(object sender, DiskRequiredEventArgs e);

    /// <summary>Only named by the caller's DiskRequired handler, which reads nothing from it.</summary>
    public class DiskRequiredEventArgs : EventArgs
    {
    }
}
