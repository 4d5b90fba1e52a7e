// Stands in for NanoByte.Common (not served here): replaces a file in one step.
namespace NanoByte.Common.Storage;

/// <summary>
/// Writes a file to a temporary path beside the target and moves it into place on <see cref="Commit"/>.
/// Disposing without <see cref="Commit"/> leaves the target untouched and removes the temporary file.
/// </summary>
/// <param name="path">The file to write.</param>
public sealed class AtomicWrite(string path) : IDisposable
{
    /// <summary>The temporary path to write to instead of the target.</summary>
    public string WritePath { get; } = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path))!, $".{Path.GetFileName(path)}.{Guid.NewGuid():N}.new");

    private bool _committed;

    /// <summary>Puts the file at <see cref="WritePath"/> in place of the target.</summary>
    public void Commit()
    {
        File.Move(WritePath, path, overwrite: true);
        _committed = true;
    }

    /// <summary>Removes the temporary file unless it was committed.</summary>
    public void Dispose()
    {
        if (!_committed) File.Delete(WritePath);
    }
}
