using System.Text;
using NanoByte.Common;
using NanoByte.Common.Storage;

namespace ZeroInstall.Store.Manifests;

/// <summary>
/// Lists the directories, files and symbolic links of an implementation, in a fixed order.
/// Its text has one <see cref="ManifestEntry"/> a line, each line ending with "\n", in UTF-8.
/// </summary>
/// <param name="format">The format that hashes the files and the manifest.</param>
/// <param name="entries">The entries, each after the directory that holds it.</param>
public sealed class Manifest(ManifestFormat format, IReadOnlyList<ManifestEntry> entries)
{
    /// <summary>The format that hashes the files and the manifest.</summary>
    public ManifestFormat Format => format;

    /// <summary>The entries, each after the directory that holds it.</summary>
    public IReadOnlyList<ManifestEntry> Entries => entries;

    /// <summary>The manifest's text.</summary>
    public override string ToString() => string.Concat(entries.Select(x => x + "\n"));

    /// <summary>The digest that names the implementation: the format's prefix, "_" and the hash of the text.</summary>
    public string CalculateDigest()
        => $"{format.Prefix}_{format.Hash(new MemoryStream(Encoding.UTF8.GetBytes(ToString())))}";

    /// <summary>Writes the manifest's text to a file, replacing it in one step.</summary>
    public void Save(string path)
    {
        #region Sanity checks
        if (string.IsNullOrEmpty(path)) throw new ArgumentNullException(nameof(path));
        #endregion

        using var atomic = new AtomicWrite(path);
        File.WriteAllText(atomic.WritePath, ToString());
        atomic.Commit();
    }

    /// <summary>Reads a manifest written by <see cref="Save"/>.</summary>
    /// <exception cref="IOException">The file could not be read.</exception>
    /// <exception cref="InvalidDataException">The file does not hold a valid manifest.</exception>
    public static Manifest Load(string path, ManifestFormat format)
    {
        #region Sanity checks
        if (string.IsNullOrEmpty(path)) throw new ArgumentNullException(nameof(path));
        if (format == null) throw new ArgumentNullException(nameof(format));
        #endregion

        var builder = new ManifestBuilder(format);
        foreach (string line in File.ReadAllText(path, Encoding.UTF8).Split('\n', StringSplitOptions.RemoveEmptyEntries))
            builder.Add(ManifestEntry.Parse(line));
        return builder.Manifest;
    }

    /// <summary>Like <see cref="Load"/>, but gives <c>null</c> if the file is missing, unreadable or invalid.</summary>
    public static Manifest? TryLoad(string path, ManifestFormat format)
    {
        try
        {
            return Load(path, format);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or InvalidDataException)
        {
            Log.Debug($"Could not load manifest {path}: {ex.Message}");
            return null;
        }
    }
}
