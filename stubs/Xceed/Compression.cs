// Stand-in for the Xceed.Compression namespace of Xceed Zip for .NET (commercial, not served here).
// Only the compression levels the program names: Normal (the default) and Lowest (quarantine).
// Zip.cs maps them onto System.IO.Compression: Lowest -> Fastest, Normal -> Optimal.
namespace Xceed.Compression
{
    public enum CompressionLevel
    {
        Lowest,
        Normal
    }
}
