// Stands in for NanoByte.Common (not served here): path helpers over System.IO.Path.
namespace NanoByte.Common.Storage;

/// <summary>
/// Helper methods for file system paths.
/// </summary>
public static class Paths
{
    /// <summary>Makes <paramref name="path"/> absolute, relative to the working directory.</summary>
    public static string Absolute(string path) => Path.GetFullPath(path);

    /// <summary>Combines several path parts into one path.</summary>
    public static string Combine(params string[] paths) => Path.Combine(paths);

    /// <summary>The last part of <paramref name="path"/>, even when it ends with a directory separator.</summary>
    public static string FileName(string path) => Path.GetFileName(Path.TrimEndingDirectorySeparator(path));
}
