// Stand-in for RARLab's unrar.dll and the C# wrapper class cUnrar that the product calls it through.
// Neither is served by a package registry (and unrar.dll is a Windows library), so this file gives the
// members that ScanEngine.Utils.cUnrarWrapper uses, written from that caller, and does the real work with
// SharpCompress's RAR support: entries are listed in archive order, ReadHeader steps to the next one,
// Extract writes the current one under DestinationPath, and an entry that is not extracted is skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SharpCompress.Archives.Rar;
using SharpCompress.Readers;

namespace ScanEngine.Utils
{
    public delegate void PasswordRequiredHandler(object sender, PasswordRequiredEventArgs e);
    public delegate void MissingVolumeHandler(object sender, MissingVolumeEventArgs e);
    public delegate void ExtractionProgressHandler(object sender, ExtractionProgressEventArgs e);

    /// <summary>Raised when the archive or the current entry is encrypted and no password is known yet.</summary>
    public class PasswordRequiredEventArgs : EventArgs
    {
        public string Password;                    // set by the handler
        public bool ContinueOperation = true;      // false: give up on the archive or entry
    }

    /// <summary>Raised when an entry goes on into a volume that is not beside the archive.</summary>
    public class MissingVolumeEventArgs : EventArgs
    {
        public string VolumeName;                  // the expected name; a handler may point it elsewhere
        public bool ContinueOperation = true;
        public MissingVolumeEventArgs(string volumeName) { VolumeName = volumeName; }
    }

    /// <summary>Raised after each block of the current entry is written.</summary>
    public class ExtractionProgressEventArgs : EventArgs
    {
        public string FileName;
        public long FileSize;
        public long BytesExtracted;
        public double PercentComplete;
        public bool ContinueOperation = true;      // false: stop this entry and delete the partial file
    }

    public class cUnrar : IDisposable
    {
        public enum OpenMode { List, Extract }

        /// <summary>The entry the last successful ReadHeader stepped onto.</summary>
        public class EntryInfo
        {
            public string FileName;                // path inside the archive, as stored
            public bool IsDirectory;
        }

        public event PasswordRequiredHandler PasswordRequired;
        public event MissingVolumeHandler MissingVolume;
        public event ExtractionProgressHandler ExtractionProgress;

        public string ArchivePathName { get; set; }
        public string DestinationPath { get; set; }
        public string Password { get { return password; } set { password = value; } }
        public EntryInfo CurrentFile { get; private set; }

        private RarArchive archive;
        private List<RarArchiveEntry> entries;
        private List<string> volumes;
        private IReader solidReader;               // solid archives are read forward only
        private int solidPos;
        private int index;
        private OpenMode mode;
        private string password;

        public cUnrar() { }

        public void Open(string archivePathName, OpenMode openMode)
        {
            ArchivePathName = archivePathName;
            Open(openMode);
        }

        public void Open(OpenMode openMode)
        {
            if (String.IsNullOrEmpty(ArchivePathName)) throw new InvalidOperationException("No archive name set.");
            if (!File.Exists(ArchivePathName)) throw new FileNotFoundException("Archive not found.", ArchivePathName);
            Close();
            mode = openMode;
            volumes = new List<string> { ArchivePathName };
            try { Load(); }
            catch (SharpCompress.Common.CryptographicException) when (password == null)
            {
                if (!AskPassword()) throw new IOException("Password required: " + ArchivePathName);
                Load();
            }
            // A split entry whose next volume is not found: ask for it until the set is whole.
            while (!archive.IsComplete)
            {
                MissingVolumeEventArgs e = new MissingVolumeEventArgs(NextVolumeName(volumes[volumes.Count - 1]));
                MissingVolume?.Invoke(this, e);
                if (!e.ContinueOperation || !File.Exists(e.VolumeName) || volumes.Contains(e.VolumeName)) break;
                volumes.Add(e.VolumeName);
                Load();
            }
        }

        /// <summary>Names of the file entries of the whole archive (directories left out).</summary>
        public string[] ListFiles()
        {
            RequireOpen();
            return entries.Where(x => !x.IsDirectory).Select(x => x.Key).ToArray();
        }

        /// <summary>Steps to the next entry; false at the end. The previous entry, if not extracted, is skipped.</summary>
        public bool ReadHeader()
        {
            RequireOpen();
            if (index + 1 >= entries.Count) { index = entries.Count; CurrentFile = null; return false; }
            index++;
            CurrentFile = new EntryInfo { FileName = entries[index].Key, IsDirectory = entries[index].IsDirectory };
            return true;
        }

        /// <summary>Writes the current entry under DestinationPath (the current folder when empty).</summary>
        public void Extract()
        {
            RequireOpen();
            if (mode != OpenMode.Extract) throw new InvalidOperationException("Archive opened for listing only.");
            if (CurrentFile == null) throw new InvalidOperationException("No current entry: call ReadHeader first.");

            RarArchiveEntry entry = entries[index];
            if (entry.IsEncrypted && password == null)
            {
                if (!AskPassword()) throw new IOException("Password required: " + entry.Key);
                Load();
                entry = entries[index];
            }

            string baseDir = Path.GetFullPath(String.IsNullOrEmpty(DestinationPath) ? "." : DestinationPath);
            string relative = entry.Key.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar)
                                       .TrimStart(Path.DirectorySeparatorChar);
            string target = Path.GetFullPath(Path.Combine(baseDir, relative));
            if (!target.StartsWith(baseDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Entry outside the destination: " + entry.Key);

            if (entry.IsDirectory) { Directory.CreateDirectory(target); return; }
            Directory.CreateDirectory(Path.GetDirectoryName(target));

            bool cancelled = false;
            using (Stream source = OpenCurrentEntry(entry))
            using (FileStream output = File.Create(target))
            {
                byte[] buffer = new byte[81920];
                long done = 0;
                int read;
                bool first = true;                 // an empty entry still reports once, at 100%
                while ((read = source.Read(buffer, 0, buffer.Length)) > 0 || first)
                {
                    first = false;
                    output.Write(buffer, 0, read);
                    done += read;
                    ExtractionProgressEventArgs e = new ExtractionProgressEventArgs
                    {
                        FileName = entry.Key,
                        FileSize = entry.Size,
                        BytesExtracted = done,
                        PercentComplete = entry.Size > 0 ? Math.Min(100.0, done * 100.0 / entry.Size) : 100.0
                    };
                    ExtractionProgress?.Invoke(this, e);
                    if (!e.ContinueOperation) { cancelled = true; break; }
                }
            }
            if (cancelled) { File.Delete(target); return; }
            if (entry.LastModifiedTime.HasValue) File.SetLastWriteTime(target, entry.LastModifiedTime.Value);
        }

        public void Close()
        {
            solidReader?.Dispose();
            solidReader = null;
            archive?.Dispose();
            archive = null;
            entries = null;
            CurrentFile = null;
        }

        public void Dispose() { Close(); }

        // Opens (or reopens, after a password or a volume was given) the volume set; the position is kept.
        private void Load()
        {
            solidReader?.Dispose();
            solidReader = null;
            archive?.Dispose();
            ReaderOptions options = new ReaderOptions { Password = password };
            archive = volumes.Count == 1
                ? RarArchive.Open(volumes[0], options)                       // finds the next volumes itself
                : RarArchive.Open(volumes.Select(v => new FileInfo(v)), options);
            List<string> found = archive.Volumes.Select(v => v.FileName).Where(n => n != null).ToList();
            if (found.Count >= volumes.Count) volumes = found;
            entries = archive.Entries.ToList();
            if (CurrentFile == null) index = -1;
        }

        private Stream OpenCurrentEntry(RarArchiveEntry entry)
        {
            if (!archive.IsSolid) return entry.OpenEntryStream();
            // Each entry of a solid archive depends on the ones before it, so a forward reader is kept
            // in step with the position; skipped entries are decoded and thrown away.
            if (solidReader == null || solidPos > index) { solidReader?.Dispose(); solidReader = archive.ExtractAllEntries(); solidPos = -1; }
            while (solidPos < index)
            {
                if (!solidReader.MoveToNextEntry()) throw new IOException("Unexpected end of archive.");
                solidPos++;
            }
            return solidReader.OpenEntryStream();
        }

        private bool AskPassword()
        {
            PasswordRequiredEventArgs e = new PasswordRequiredEventArgs();
            PasswordRequired?.Invoke(this, e);
            if (!e.ContinueOperation || String.IsNullOrEmpty(e.Password)) return false;
            password = e.Password;
            return true;
        }

        // "a.part1.rar" -> "a.part2.rar"; "a.rar" -> "a.r00"; "a.r00" -> "a.r01".
        private static string NextVolumeName(string name)
        {
            Match m = Regex.Match(name, @"^(.*\.part)(\d+)(\.rar)$", RegexOptions.IgnoreCase);
            if (m.Success)
                return m.Groups[1].Value + (int.Parse(m.Groups[2].Value) + 1).ToString().PadLeft(m.Groups[2].Length, '0') + m.Groups[3].Value;
            m = Regex.Match(name, @"^(.*\.r)(\d\d)$", RegexOptions.IgnoreCase);
            if (m.Success) return m.Groups[1].Value + (int.Parse(m.Groups[2].Value) + 1).ToString("00");
            return Path.ChangeExtension(name, ".r00");
        }

        private void RequireOpen()
        {
            if (archive == null) throw new InvalidOperationException("Archive not open.");
        }
    }
}
