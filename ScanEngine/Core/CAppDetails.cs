using System.Runtime.InteropServices;

namespace ScanEngine.Core
{
    /// <summary>
    /// Structures handed by reference to the licensing helper's message calls (ShowIPM and
    /// ShowIPMOnly). The product sets none of their fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CAppDetails
    {
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CIPMDetails
    {
    }
}
