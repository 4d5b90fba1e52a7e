using System.Globalization;

namespace ZeroInstall.Store.Manifests;

/// <summary>
/// An entry of a <see cref="Manifest"/>, with its path relative to the root, split by "/".
/// Its line in the manifest's text: a letter for its kind, its fields and its path, split by spaces.
/// </summary>
public abstract record ManifestEntry(string Path)
{
    /// <summary>Reads a line written by <see cref="object.ToString"/>.</summary>
    /// <exception cref="InvalidDataException">The line is not a valid entry.</exception>
    internal static ManifestEntry Parse(string line)
    {
        string[] f = line.Split(' ');
        return (f[0], f.Length) switch
        {
            ("D", 2) => new ManifestDirectory(Unescape(f[1])),
            ("F" or "X", 5) => new ManifestFile(Unescape(f[4]), f[1], Number(f[2]), Number(f[3]), f[0] == "X"),
            ("S", 3) => new ManifestSymlink(Unescape(f[2]), Unescape(f[1])),
            _ => throw new InvalidDataException($"Invalid manifest line: {line}")
        };

        long Number(string value) => long.TryParse(value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long number)
            ? number
            : throw new InvalidDataException($"Invalid number in manifest line: {line}");
    }

    /// <summary>Escapes the characters that split fields and lines, and "%".</summary>
    protected static string Escape(string value)
        => value.Replace("%", "%25").Replace(" ", "%20").Replace("\t", "%09").Replace("\r", "%0D").Replace("\n", "%0A");

    private static string Unescape(string value) => Uri.UnescapeDataString(value);
}

/// <summary>A directory: <c>D path</c></summary>
public sealed record ManifestDirectory(string Path) : ManifestEntry(Path)
{
    /// <inheritdoc/>
    public override string ToString() => $"D {Escape(Path)}";
}

/// <summary>A file: <c>F hash mtime size path</c>, or <c>X ...</c> if executable; the hash as lowercase hex, the mtime in seconds since the Unix epoch, the size in bytes.</summary>
public sealed record ManifestFile(string Path, string Hash, long ModifiedTime, long Size, bool Executable) : ManifestEntry(Path)
{
    /// <inheritdoc/>
    public override string ToString()
        => string.Create(CultureInfo.InvariantCulture, $"{(Executable ? 'X' : 'F')} {Hash} {ModifiedTime} {Size} {Escape(Path)}");
}

/// <summary>A symbolic link: <c>S target path</c></summary>
public sealed record ManifestSymlink(string Path, string Target) : ManifestEntry(Path)
{
    /// <inheritdoc/>
    public override string ToString() => $"S {Escape(Target)} {Escape(Path)}";
}
