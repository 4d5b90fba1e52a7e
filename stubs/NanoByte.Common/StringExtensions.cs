// Stands in for NanoByte.Common (not served here): the string helpers the project calls.
namespace NanoByte.Common;

/// <summary>
/// Helper methods for strings.
/// </summary>
public static class StringExtensions
{
    /// <summary>Determines whether <paramref name="value"/> starts with <paramref name="prefix"/>, comparing ordinally.</summary>
    public static bool StartsWithOrdinal(this string value, string prefix) => value.StartsWith(prefix, StringComparison.Ordinal);
}
