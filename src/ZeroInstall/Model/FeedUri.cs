namespace ZeroInstall.Model;

/// <summary>
/// The URI that names an interface. Two instances with the same text are equal.
/// </summary>
/// <param name="Value">The URI as text.</param>
public sealed record FeedUri(string Value)
{
    /// <inheritdoc/>
    public override string ToString() => Value;
}
