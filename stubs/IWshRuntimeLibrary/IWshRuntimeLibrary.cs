// Stand-in for the Windows Script Host COM library IWshRuntimeLibrary (wshom.ocx and its interop
// assembly). That library is Windows-only COM, absent under Mono on Linux. This file keeps the
// namespace and only the members the product calls (WshShell/WshShellClass.CreateShortcut and
// IWshShortcut.TargetPath/Description/IconLocation/Save), and reads and writes the Shell Link
// (.lnk) binary format itself, following the public MS-SHLLINK specification.
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        /// <summary>Returns a shortcut for the .lnk path; an existing file is read (COM returns object).</summary>
        public object CreateShortcut(string PathLink) => new WshShortcut(PathLink);
    }

    /// <summary>The coclass name the interop assembly also offers.</summary>
    public class WshShellClass : WshShell { }

    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Description { get; set; }
        /// <summary>"path,index" as WSH gives it; a set value without ",index" gets index 0.</summary>
        string IconLocation { get; set; }
        void Save();
    }

    internal sealed class WshShortcut : IWshShortcut
    {
        static readonly Guid LinkClsid = new Guid("00021401-0000-0000-C000-000000000046");
        // ANSI strings: Latin-1 stands in for the Windows code page (always present in Mono's corlib).
        static readonly Encoding Ansi = Encoding.GetEncoding(28591);
        const int HasIDList = 0x1, HasLinkInfo = 0x2, IsUnicode = 0x80, HeaderSize = 0x4C;

        readonly string fullName;
        string target = "";
        int iconIndex;
        // StringData in file order: NAME_STRING, RELATIVE_PATH, WORKING_DIR, COMMAND_LINE_ARGUMENTS,
        // ICON_LOCATION (flag bits 0x04 .. 0x40). Unexposed ones read from a file are saved again.
        readonly string[] s = new string[5];

        internal WshShortcut(string path)
        {
            fullName = path;
            if (File.Exists(path)) Read(File.ReadAllBytes(path));
        }

        public string TargetPath { get => target; set { target = value ?? ""; s[1] = null; } }
        public string Description { get => s[0] ?? ""; set => s[0] = value; }
        public string IconLocation
        {
            get => (s[4] ?? "") + "," + iconIndex;
            set
            {
                string v = value ?? ""; int comma = v.LastIndexOf(','), n = 0;
                if (comma >= 0 && int.TryParse(v.Substring(comma + 1), out n)) v = v.Substring(0, comma); else n = 0;
                s[4] = v; iconIndex = n;
            }
        }

        void Read(byte[] b)
        {
            var clsid = new byte[16];
            if (b.Length >= HeaderSize) Array.Copy(b, 4, clsid, 0, 16);
            if (b.Length < HeaderSize || I(b, 0) != HeaderSize || new Guid(clsid) != LinkClsid)
                throw new InvalidDataException("Not a shell link file: " + fullName);
            int flags = I(b, 0x14), p = HeaderSize;
            iconIndex = I(b, 0x38);
            if ((flags & HasIDList) != 0) p += 2 + BitConverter.ToUInt16(b, p);   // LinkTargetIDList: skipped
            string local = null;
            if ((flags & HasLinkInfo) != 0)
            {
                int hs = I(b, p + 4);
                if ((I(b, p + 8) & 1) != 0)   // VolumeIDAndLocalBasePath
                    local = Z(b, p, hs >= 0x24 ? I(b, p + 0x1C) : 0, I(b, p + 0x10))
                          + Z(b, p, hs >= 0x24 ? I(b, p + 0x20) : 0, I(b, p + 0x18));
                p += I(b, p);
            }
            bool uni = (flags & IsUnicode) != 0;
            for (int i = 0; i < s.Length; i++)
            {
                if ((flags & (4 << i)) == 0) continue;
                int n = BitConverter.ToUInt16(b, p) * (uni ? 2 : 1); p += 2;
                s[i] = (uni ? Encoding.Unicode : Ansi).GetString(b, p, n); p += n;
            }
            if (!string.IsNullOrEmpty(local)) target = local;
            else if (!string.IsNullOrEmpty(s[1]))
                target = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(fullName)),
                                                       s[1].Replace('\\', Path.DirectorySeparatorChar)));
        }

        /// <summary>NUL-terminated string at a LinkInfo offset: the Unicode one if given, else the ANSI one.</summary>
        static string Z(byte[] b, int linkInfo, int uniOffset, int ansiOffset)
        {
            if (uniOffset != 0)
            {
                int a = linkInfo + uniOffset, e = a;
                while (e + 1 < b.Length && (b[e] | b[e + 1]) != 0) e += 2;
                return Encoding.Unicode.GetString(b, a, e - a);
            }
            if (ansiOffset == 0) return "";
            int start = linkInfo + ansiOffset, end = Array.IndexOf(b, (byte)0, start);
            return Ansi.GetString(b, start, (end < 0 ? b.Length : end) - start);
        }

        static int I(byte[] b, int at) => BitConverter.ToInt32(b, at);

        public void Save()
        {
            int flags = IsUnicode | (target.Length > 0 ? HasLinkInfo : 0);
            for (int i = 0; i < s.Length; i++) if (!string.IsNullOrEmpty(s[i])) flags |= 4 << i;
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // ShellLinkHeader: size, CLSID, flags, attributes, 3 FILETIMEs, file size, icon index,
            // ShowCommand (SW_SHOWNORMAL), hot key and reserved fields.
            w.Write(HeaderSize); w.Write(LinkClsid.ToByteArray()); w.Write(flags);
            w.Write(0); w.Write(new byte[24]); w.Write(0); w.Write(iconIndex); w.Write(1); w.Write(new byte[12]);
            if (target.Length > 0)
            {
                // LinkInfo (header 0x24 so the Unicode path is kept): VolumeID with an empty label,
                // LocalBasePath and an empty CommonPathSuffix, each in ANSI and in Unicode.
                byte[] ansi = Ansi.GetBytes(target + "\0"), uni = Encoding.Unicode.GetBytes(target + "\0");
                int vol = 0x24, lbp = vol + 0x11, cps = lbp + ansi.Length, lbpU = cps + 1, cpsU = lbpU + uni.Length;
                w.Write(cpsU + 2); w.Write(0x24); w.Write(1); w.Write(vol); w.Write(lbp); w.Write(0); w.Write(cps);
                w.Write(lbpU); w.Write(cpsU);
                w.Write(0x11); w.Write(3 /* DRIVE_FIXED */); w.Write(0); w.Write(0x10); w.Write((byte)0);
                w.Write(ansi); w.Write((byte)0); w.Write(uni); w.Write((short)0);
            }
            foreach (string v in s)
                if (!string.IsNullOrEmpty(v)) { w.Write((ushort)v.Length); w.Write(Encoding.Unicode.GetBytes(v)); }
            w.Write(0);   // TerminalBlock: no ExtraData
            w.Flush();
            File.WriteAllBytes(fullName, ms.ToArray());
        }
    }
}
