namespace ZeroInstall.Store.FileSystem;

/// <summary>
/// Helper methods for files in implementations.
/// </summary>
public static class ImplFileUtils
{
    private const UnixFileMode ExecuteBits = UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute;

    /// <summary>Sets the executable bits of a file. Does nothing on Windows, which has none.</summary>
    public static void SetExecutable(string path)
    {
        #region Sanity checks
        if (string.IsNullOrEmpty(path)) throw new ArgumentNullException(nameof(path));
        #endregion

        if (OperatingSystem.IsWindows()) return;
        File.SetUnixFileMode(path, File.GetUnixFileMode(path) | ExecuteBits);
    }

    /// <summary>Whether a file has an executable bit set. Always <c>false</c> on Windows.</summary>
    internal static bool IsExecutable(FileInfo file)
        => !OperatingSystem.IsWindows() && (file.UnixFileMode & ExecuteBits) != 0;
}
