namespace ZeroInstall.Store.Manifests;

/// <summary>
/// Collects entries, in order, into a <see cref="Manifests.Manifest"/>.
/// </summary>
/// <param name="format">The format of the manifest to build.</param>
public sealed class ManifestBuilder(ManifestFormat format)
{
    /// <summary>The format of the manifest being built.</summary>
    public ManifestFormat Format => format;

    private readonly List<ManifestEntry> _entries = [];

    /// <summary>The entries added so far.</summary>
    public Manifest Manifest => new(format, [.._entries]);

    /// <summary>Adds an entry after the ones added so far.</summary>
    public void Add(ManifestEntry entry) => _entries.Add(entry);
}
