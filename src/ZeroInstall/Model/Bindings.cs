namespace ZeroInstall.Model;

/// <summary>
/// Makes an implementation known to the program that is started, e.g. through an environment variable.
/// </summary>
public abstract class Binding;

/// <summary>
/// How an <see cref="EnvironmentBinding"/> combines its value with the variable's current one.
/// </summary>
public enum EnvironmentMode
{
    /// <summary>Put the value in front of the current one, with a path separator between them.</summary>
    Prepend,

    /// <summary>Put the value after the current one, with a path separator between them.</summary>
    Append,

    /// <summary>Replace the current value.</summary>
    Replace
}

/// <summary>
/// Sets an environment variable to a path inside the implementation or to a literal value.
/// </summary>
public class EnvironmentBinding : Binding
{
    /// <summary>The name of the environment variable.</summary>
    public required string Name { get; init; }

    /// <summary>A path relative to the implementation's directory. Ignored when <see cref="Value"/> is set.</summary>
    public string? Insert { get; init; }

    /// <summary>A literal value to use instead of a path.</summary>
    public string? Value { get; init; }

    /// <summary>How the value is combined with the variable's current one.</summary>
    public EnvironmentMode Mode { get; init; } = EnvironmentMode.Prepend;
}

/// <summary>
/// Makes a command of the implementation available as an executable in bin/.
/// </summary>
public abstract class ExecutableInBinding : Binding
{
    /// <summary>The name of the variable or of the executable.</summary>
    public required string Name { get; init; }

    /// <summary>The name of the <see cref="Model.Command"/> that the executable starts.</summary>
    public string Command { get; init; } = Model.Command.NameRun;
}

/// <summary>
/// Sets an environment variable to the path of an executable that starts a command.
/// </summary>
public class ExecutableInVar : ExecutableInBinding;

/// <summary>
/// Puts an executable named <see cref="ExecutableInBinding.Name"/> that starts a command on the PATH.
/// </summary>
public class ExecutableInPath : ExecutableInBinding;
