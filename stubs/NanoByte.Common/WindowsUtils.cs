// Stands in for NanoByte.Common (not served here): tells whether the code runs on Windows.
namespace NanoByte.Common.Native;

/// <summary>
/// Information about the Windows platform.
/// </summary>
public static class WindowsUtils
{
    /// <summary><c>true</c> if the current operating system is Windows.</summary>
    public static bool IsWindows => OperatingSystem.IsWindows();
}
