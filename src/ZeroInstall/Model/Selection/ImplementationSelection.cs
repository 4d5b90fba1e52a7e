namespace ZeroInstall.Model.Selection;

/// <summary>
/// The implementation chosen for one interface.
/// </summary>
public class ImplementationSelection
{
    /// <summary>The interface this implementation was chosen for.</summary>
    public required FeedUri InterfaceUri { get; init; }

    /// <summary>Identifies the implementation. For implementations in a store this is the digest of their manifest.</summary>
    public required string ID { get; init; }

    /// <summary>A directory that holds the implementation instead of a store, or <c>null</c>.</summary>
    public string? LocalPath { get; init; }

    /// <summary>The ways of starting the implementation.</summary>
    public List<Command> Commands { get; init; } = [];

    /// <summary>How the implementation is made known to the program that is started.</summary>
    public List<Binding> Bindings { get; init; } = [];
}
