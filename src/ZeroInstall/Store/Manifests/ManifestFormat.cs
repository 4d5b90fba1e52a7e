using System.Security.Cryptography;
using NanoByte.Common;

namespace ZeroInstall.Store.Manifests;

/// <summary>
/// A way of hashing files and manifests, named by the prefix of its digests.
/// </summary>
public sealed class ManifestFormat
{
    /// <summary>SHA-256 hashes, written as lowercase hex.</summary>
    public static ManifestFormat Sha256New { get; } = new("sha256new", SHA256.HashData);

    /// <summary>The name that digests of this format start with, followed by "_".</summary>
    public string Prefix { get; }

    private readonly Func<Stream, byte[]> _hash;

    private ManifestFormat(string prefix, Func<Stream, byte[]> hash)
    {
        Prefix = prefix;
        _hash = hash;
    }

    /// <summary>Gets the format that a digest or a directory named by one starts with.</summary>
    /// <exception cref="NotSupportedException"><paramref name="name"/> does not start with a known prefix.</exception>
    public static ManifestFormat FromPrefix(string name)
    {
        #region Sanity checks
        if (name == null) throw new ArgumentNullException(nameof(name));
        #endregion

        return name.StartsWithOrdinal(Sha256New.Prefix + "_")
            ? Sha256New
            : throw new NotSupportedException($"Unknown manifest format: {name}");
    }

    /// <summary>Hashes the rest of <paramref name="stream"/> as lowercase hex.</summary>
    internal string Hash(Stream stream) => Convert.ToHexStringLower(_hash(stream));
}
