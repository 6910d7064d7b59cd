// Stand-in for the obfuscator's runtime and string stores, which are not in the source.
// It decodes nothing: a decoder that takes an id returns the fixed token "s" + id (invariant
// culture, e.g. "s1428206" or "s-123"), a transform that takes text returns that text
// unchanged, and the init calls do nothing. Only the members the product calls are here,
// each in the namespace where its callers find it.
using System.Globalization;

namespace lCDAsW5mfE1qB1o2W5
{
    public static class nLvrU8AQJDKRRZAB7e
    {
        public static string VSb8aYHvXo(int id) => "s" + id.ToString(CultureInfo.InvariantCulture);
    }
}

namespace JOoSTcUQYrhd3hbI7F
{
    public static class iehh7boeaNq3xAaFC6
    {
        public static void S1LxfwTi6() { }

        public static void wTR5kvHmia() { }
    }
}

namespace StringProtection
{
    public static class StringDecoder
    {
        public static string Decode(int id) => "s" + id.ToString(CultureInfo.InvariantCulture);
    }

    public static class StringTable
    {
        public static string Decrypt(int id) => "s" + id.ToString(CultureInfo.InvariantCulture);
    }
}

namespace RuntimeProtection
{
    public static class Guard
    {
        public static void Initialize() { }
    }
}

namespace BrowserCleaner
{
    public static class StringDecryptor
    {
        public static string Decrypt(int id) => "s" + id.ToString(CultureInfo.InvariantCulture);
    }
}

namespace ASP.Forms
{
    public static class cStringDecryptor
    {
        public static string Decrypt(int id) => "s" + id.ToString(CultureInfo.InvariantCulture);
    }
}

namespace ScanEngine.Updator
{
    public static class cStrings
    {
        public static string Get(int id) => "s" + id.ToString(CultureInfo.InvariantCulture);
    }
}

namespace ScanEngine.Core
{
    public static class SettingsKeys
    {
        public static string TransformString(string text, int key) => text;
    }
}
