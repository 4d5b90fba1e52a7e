namespace ZeroInstall.Store.Manifests;

/// <summary>
/// Collects entries, in order, into a <see cref="Manifests.Manifest"/>.
/// Each entry must lie in a directory listed before it (or in the root) and be listed once.
/// </summary>
/// <param name="format">The format of the manifest to build.</param>
public sealed class ManifestBuilder(ManifestFormat format)
{
    /// <summary>The format of the manifest being built.</summary>
    public ManifestFormat Format => format;

    private readonly List<ManifestEntry> _entries = [];
    private readonly HashSet<string> _paths = [], _directories = [""];

    /// <summary>The entries added so far.</summary>
    public Manifest Manifest => new(format, [.._entries]);

    /// <summary>Adds an entry after the ones added so far.</summary>
    /// <exception cref="InvalidDataException">The entry's path is invalid, taken or not inside a listed directory.</exception>
    public void Add(ManifestEntry entry)
    {
        #region Sanity checks
        if (entry == null) throw new ArgumentNullException(nameof(entry));
        #endregion

        string path = entry.Path;
        if (path is ".manifest" || path.Contains('\0') || path.Split('/', Path.DirectorySeparatorChar).Any(x => x is "" or "." or ".."))
            throw new InvalidDataException($"Invalid path in manifest: {path}");
        if (!_directories.Contains(Parent(path)) || !_paths.Add(path))
            throw new InvalidDataException($"Path not in a listed directory or listed twice in manifest: {path}");

        if (entry is ManifestDirectory) _directories.Add(path);
        _entries.Add(entry);
    }

    /// <summary>The path of the directory that holds <paramref name="path"/>, "" for the root.</summary>
    internal static string Parent(string path) => path.LastIndexOf('/') is var i and >= 0 ? path[..i] : "";
}
