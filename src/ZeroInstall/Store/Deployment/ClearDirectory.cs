using NanoByte.Common.Tasks;
using ZeroInstall.Store.Manifests;
using static ZeroInstall.Store.Deployment.Staging;

namespace ZeroInstall.Store.Deployment;

/// <summary>
/// Deletes exactly the entries a manifest lists, and .manifest, then the listed directories left empty and the root if empty. Unlisted entries stay.
/// <see cref="Stage"/> moves the listed files and links aside, <see cref="Commit"/> deletes them, <see cref="Dispose"/> without <see cref="Commit"/> moves them back.
/// </summary>
/// <param name="path">The directory to clear.</param>
/// <param name="manifest">The entries to delete.</param>
/// <param name="handler">Runs the moving.</param>
public sealed class ClearDirectory(string path, Manifest manifest, ITaskHandler handler) : IDisposable
{
    private readonly string _trashPath = PathBeside(path, "old");
    private readonly List<string> _moved = [], _directories = [];
    private bool _committed;

    /// <summary>Moves the listed files and links that are present aside.</summary>
    public void Stage() => handler.Run(() =>
    {
        foreach (var entry in manifest.Entries)
        {
            if (entry is ManifestDirectory) _directories.Add(entry.Path);
            else if (IsPresent(entry.Path)) MoveAside(entry.Path);
        }
        if (IsPresent(".manifest")) MoveAside(".manifest");
    });

    private bool IsPresent(string relativePath)
    {
        string fullPath = Path.Combine(path, relativePath);
        return File.Exists(fullPath) || new FileInfo(fullPath).LinkTarget != null;
    }

    private void MoveAside(string relativePath)
    {
        string to = Path.Combine(_trashPath, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(to)!);
        MoveEntry(Path.Combine(path, relativePath), to);
        _moved.Add(relativePath);
    }

    /// <summary>Deletes what was moved aside, then the listed directories left empty, deepest first, and the root if empty.</summary>
    public void Commit()
    {
        _committed = true;
        if (Directory.Exists(_trashPath)) Directory.Delete(_trashPath, recursive: true);

        foreach (string directory in Enumerable.Reverse(_directories).Select(x => Path.Combine(path, x)).Append(path))
        {
            if (Directory.Exists(directory) && !Directory.EnumerateFileSystemEntries(directory).Any())
                Directory.Delete(directory);
        }
    }

    /// <summary>Moves what was moved aside back in place, unless committed.</summary>
    public void Dispose()
    {
        if (_committed) return;
        foreach (string relativePath in Enumerable.Reverse(_moved))
            MoveEntry(Path.Combine(_trashPath, relativePath), Path.Combine(path, relativePath));
        if (Directory.Exists(_trashPath)) Directory.Delete(_trashPath, recursive: true);
    }
}
