// Stands in for NanoByte.Common (not served here): file system helpers.
namespace NanoByte.Common.Storage;

/// <summary>
/// Helper methods for files and directories.
/// </summary>
public static class FileUtils
{
    /// <summary>Creates a symbolic link at <paramref name="path"/> that points to the directory <paramref name="target"/>.</summary>
    public static void CreateDirectoryLink(string path, string target) => Directory.CreateSymbolicLink(path, target);
}
