namespace ZeroInstall.Model;

/// <summary>
/// An operating system that implementations run on.
/// </summary>
public enum OS
{
    /// <summary>Linux.</summary>
    Linux,

    /// <summary>macOS.</summary>
    MacOSX,

    /// <summary>Microsoft Windows.</summary>
    Windows
}

/// <summary>
/// Describes a system that implementations run on.
/// </summary>
/// <param name="OS">The operating system.</param>
public readonly record struct Architecture(OS OS)
{
    /// <summary>The system the code is running on.</summary>
    public static Architecture CurrentSystem { get; } = new(
        OperatingSystem.IsWindows() ? OS.Windows
        : OperatingSystem.IsMacOS() ? OS.MacOSX
        : OS.Linux);
}
