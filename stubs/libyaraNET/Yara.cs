// Stand-in for the libyara .NET binding (namespace libyaraNET), which is not served as a package.
// The real binding runs libyara inside the process; this one hands the work to Debian's yara
// package: the compiler checks and compiles the rule sources with `yarac`, and the scanner runs
// `yara` over the compiled rules and reads the rule names and tags from its output.
// Only the types and members the product calls are here (cScanEngine.OptionsMemoryCookies.cs
// and cScanEngine.FilesAndYara.cs).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace libyaraNET
{
    /// <summary>Scan flags; Fast is yara's fast matching mode (-f).</summary>
    [Flags]
    public enum ScanFlags
    {
        None = 0,
        Fast = 1,
    }

    /// <summary>The real one sets up and tears down libyara; the yara command needs nothing.</summary>
    public sealed class YaraContext : IDisposable
    {
        public void Dispose() { }
    }

    /// <summary>
    /// Collects rule files and rule texts. Each Add compiles everything added so far with yarac,
    /// so a bad source throws at once (and is dropped); GetRules compiles them into a temp file.
    /// </summary>
    public sealed class Compiler
    {
        private readonly List<string> files = new List<string>();
        private readonly List<string> texts = new List<string>();

        public void AddRuleFile(string path)
        {
            files.Add(YaraTool.LocalPath(path));
            try { Compile(null); }
            catch { files.RemoveAt(files.Count - 1); throw; }
        }

        public void AddRuleString(string rules)
        {
            texts.Add(rules ?? String.Empty);
            try { Compile(null); }
            catch { texts.RemoveAt(texts.Count - 1); throw; }
        }

        public Rules GetRules()
        {
            string compiled = YaraTool.TempFile(".yarc");
            Compile(compiled);
            return new Rules(compiled);
        }

        // Runs yarac over the files and the texts (written to temp files for the run). With no
        // output name the result goes to a temp file that is deleted again.
        private void Compile(string output)
        {
            var temps = new List<string>();
            string target = output ?? YaraTool.TempFile(".yarc");
            try
            {
                var args = new List<string>(files);
                foreach (string text in texts)
                {
                    string t = YaraTool.TempFile(".yar");
                    File.WriteAllText(t, text, new UTF8Encoding(false));
                    temps.Add(t);
                    args.Add(t);
                }
                if (args.Count == 0)   // an empty rule set still compiles
                {
                    string t = YaraTool.TempFile(".yar");
                    temps.Add(t);
                    args.Add(t);
                }
                args.Add(target);
                YaraTool.Run("yarac", args, "YARA compile error");
            }
            catch
            {
                YaraTool.Delete(target);
                throw;
            }
            finally
            {
                if (output == null) YaraTool.Delete(target);
                foreach (string t in temps) YaraTool.Delete(t);
            }
        }
    }

    /// <summary>Compiled rules: a yarac file in the temp folder, deleted by Dispose.</summary>
    public sealed class Rules : IDisposable
    {
        internal string CompiledFile { get; private set; }

        internal Rules(string compiledFile) { CompiledFile = compiledFile; }

        public void Dispose()
        {
            YaraTool.Delete(CompiledFile);
            CompiledFile = null;
            GC.SuppressFinalize(this);
        }

        ~Rules() { YaraTool.Delete(CompiledFile); }
    }

    /// <summary>Runs `yara -g -C rules file`; each output line "Rule [tag,tag] file" is a result.</summary>
    public sealed class Scanner
    {
        public List<ScanResult> ScanFile(string path, Rules rules, ScanFlags flags = ScanFlags.None)
        {
            if (rules == null) throw new ArgumentNullException(nameof(rules));
            if (rules.CompiledFile == null) throw new ObjectDisposedException(nameof(Rules));
            var args = new List<string> { "-w", "-g" };
            if ((flags & ScanFlags.Fast) != 0) args.Add("-f");
            args.AddRange(new[] { "-C", rules.CompiledFile, YaraTool.LocalPath(path) });
            string output = YaraTool.Run("yara", args, "YARA scan error");

            var results = new List<ScanResult>();
            foreach (string line in output.Split('\n'))
            {
                int space = line.IndexOf(' ');
                if (space <= 0) continue;
                var rule = new Rule { Identifier = line.Substring(0, space) };
                int close = line.IndexOf(']', space);
                if (line.Length > space + 1 && line[space + 1] == '[' && close > space)
                {
                    string tags = line.Substring(space + 2, close - space - 2);
                    if (tags.Length > 0) rule.Tags.AddRange(tags.Split(','));
                }
                results.Add(new ScanResult { MatchingRule = rule });
            }
            return results;
        }
    }

    /// <summary>One matching rule of a scan.</summary>
    public sealed class ScanResult
    {
        public Rule MatchingRule { get; internal set; }
    }

    /// <summary>The rule's name and its tags (cScanEngine names an item after the first tag).</summary>
    public sealed class Rule
    {
        public string Identifier { get; internal set; }
        public List<string> Tags { get; } = new List<string>();
    }

    internal static class YaraTool
    {
        internal static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "libyaraNET-" + Guid.NewGuid().ToString("N") + extension);
        }

        internal static void Delete(string file)
        {
            try { if (file != null) File.Delete(file); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        // The product writes Windows paths in places; the yara command needs the local form.
        internal static string LocalPath(string path)
        {
            if (path != null && Path.DirectorySeparatorChar == '/' && path.IndexOf('\\') >= 0)
                return path.Replace('\\', '/');
            return path;
        }

        // Runs the command and returns its standard output; a non-zero exit becomes an
        // exception carrying the command's error text.
        internal static string Run(string program, IEnumerable<string> args, string failure)
        {
            var quoted = new StringBuilder();
            foreach (string a in args) quoted.Append(quoted.Length > 0 ? " " : "").Append(Quote(a));
            var psi = new ProcessStartInfo(program, quoted.ToString())
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8,
            };
            using (Process p = Process.Start(psi))
            {
                var error = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                {
                    string text = (error.Result + output).Trim();
                    throw new InvalidOperationException(failure + ": " + (text.Length > 0 ? text : program + " exited with " + p.ExitCode));
                }
                return output;
            }
        }

        // Quotes one argument so that it arrives unchanged as one argv entry.
        private static string Quote(string arg)
        {
            var sb = new StringBuilder("\"");
            int slashes = 0;
            foreach (char c in arg)
            {
                if (c == '\\') { slashes++; continue; }
                if (c == '"') { sb.Append('\\', slashes * 2 + 1); }
                else { sb.Append('\\', slashes); }
                slashes = 0;
                sb.Append(c);
            }
            sb.Append('\\', slashes * 2).Append('"');
            return sb.ToString();
        }
    }
}
