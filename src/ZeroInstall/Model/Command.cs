namespace ZeroInstall.Model;

/// <summary>
/// A way of starting an implementation: a file inside it and the arguments to pass.
/// </summary>
public class Command
{
    /// <summary>The name of the command that is started when none is named.</summary>
    public const string NameRun = "run";

    /// <summary>The name that bindings and selections refer to the command by.</summary>
    public string Name { get; init; } = NameRun;

    /// <summary>The file to start, relative to the implementation's directory.</summary>
    public string? Path { get; init; }

    /// <summary>The arguments passed before the caller's own.</summary>
    public List<string> Arguments { get; init; } = [];
}
