using NanoByte.Common.Tasks;
using ZeroInstall.Store.FileSystem;
using ZeroInstall.Store.Manifests;
using static ZeroInstall.Store.Deployment.Staging;

namespace ZeroInstall.Store.Deployment;

/// <summary>
/// Copies the entries of a manifest (contents, mtimes, executable bits, symlinks) to a directory and writes the manifest there as .manifest.
/// <see cref="Stage"/> copies to a temporary directory beside the destination, <see cref="Commit"/> moves it into place, <see cref="Dispose"/> removes what is left of it.
/// </summary>
/// <param name="source">The directory to copy from.</param>
/// <param name="manifest">The entries to copy.</param>
/// <param name="destination">The directory to copy to. If it exists, the entries are moved into it, replacing files of the same name.</param>
/// <param name="handler">Runs the copying.</param>
public sealed class DeployDirectory(string source, Manifest manifest, string destination, ITaskHandler handler) : IDisposable
{
    private readonly string _tempPath = PathBeside(destination, "new");

    /// <summary>Copies the entries into a temporary directory beside the destination.</summary>
    public void Stage() => handler.Run(() =>
    {
        Directory.CreateDirectory(_tempPath);
        foreach (var entry in manifest.Entries)
        {
            string to = Path.Combine(_tempPath, entry.Path);
            switch (entry)
            {
                case ManifestDirectory:
                    Directory.CreateDirectory(to);
                    break;
                case ManifestSymlink link:
                    File.CreateSymbolicLink(to, link.Target);
                    break;
                case ManifestFile file:
                    File.Copy(Path.Combine(source, entry.Path), to);
                    if (file.Executable) ImplFileUtils.SetExecutable(to);
                    File.SetLastWriteTimeUtc(to, DateTime.UnixEpoch.AddSeconds(file.ModifiedTime));
                    break;
            }
        }
        manifest.Save(Path.Combine(_tempPath, ".manifest"));
    });

    /// <summary>Moves the staged copy into place. The .manifest comes last, so that it marks a complete copy.</summary>
    public void Commit()
    {
        if (!Path.Exists(destination))
        {
            Directory.Move(_tempPath, destination);
            return;
        }

        foreach (var entry in manifest.Entries)
        {
            string to = Path.Combine(destination, entry.Path);
            if (entry is ManifestDirectory) Directory.CreateDirectory(to);
            else MoveEntry(Path.Combine(_tempPath, entry.Path), to);
        }
        MoveEntry(Path.Combine(_tempPath, ".manifest"), Path.Combine(destination, ".manifest"));
    }

    /// <summary>Removes the temporary directory, if any is left.</summary>
    public void Dispose()
    {
        if (Directory.Exists(_tempPath)) Directory.Delete(_tempPath, recursive: true);
    }
}
