using System.Text;
using NanoByte.Common;
using ZeroInstall.Model;
using ZeroInstall.Model.Selection;
using ZeroInstall.Store.Implementations;

namespace ZeroInstall.Services.Executors;

/// <summary>
/// Builds a launcher that sets up the environment for <see cref="Selections"/> and starts the main command, plus executables for bin/ beside it.
/// All paths are relative to the scripts' own location.
/// </summary>
/// <param name="getDirName">Gives an implementation's folder name in the target folder, relative to it.</param>
public abstract class LauncherScriptBuilder(Func<ImplementationSelection, string> getDirName)
{
    // The variable the scripts keep their folder in.
    private protected const string DirVariable = "_launcher_dir";

    private const string BinDir = "bin";
    private readonly List<string> _lines = [];
    private readonly Dictionary<string, byte[]> _executables = [];
    private string? _start;
    private bool _binOnPath;

    /// <summary>
    /// Creates a builder for <paramref name="targetOS"/>: PowerShell and .cmd for <see cref="OS.Windows"/>, /bin/sh for anything else.
    /// </summary>
    /// <param name="targetOS">The operating system the launcher runs on.</param>
    /// <param name="implementationStore">Not consulted: the scripts only refer to folders in the target.</param>
    /// <param name="getDirName">Gives an implementation's folder name in the target folder. Never called for "package:" implementations.</param>
    public static LauncherScriptBuilder For(OS targetOS, IImplementationStore implementationStore, Func<ImplementationSelection, string> getDirName)
    {
        #region Sanity checks
        if (getDirName == null) throw new ArgumentNullException(nameof(getDirName));
        #endregion

        return targetOS == OS.Windows ? new WindowsLauncherScriptBuilder(getDirName) : new PosixLauncherScriptBuilder(getDirName);
    }

    /// <summary>The file extension of the launcher, including the dot.</summary>
    public abstract string LauncherExtension { get; }

    /// <summary>The encoding to write the launcher with, preamble first.</summary>
    public abstract Encoding Encoding { get; }

    /// <summary>A script to write beside the launcher, with its base name, that starts it; or <c>null</c>.</summary>
    public virtual (string ext, byte[] script)? GetWrapper() => null;

    /// <summary>
    /// Turns the bindings of <paramref name="selections"/> into launcher lines and executables, and sets the main command to start.
    /// Implementations whose ID starts with "package:" have no folder in the target, so their bindings are skipped.
    /// </summary>
    /// <exception cref="ArgumentException">A command is missing or has no path.</exception>
    public void Inject(Selections selections)
    {
        #region Sanity checks
        if (selections == null) throw new ArgumentNullException(nameof(selections));
        #endregion

        foreach (var implementation in selections.Implementations.Where(x => !IsPackage(x)))
        {
            string dir = getDirName(implementation);
            foreach (var binding in implementation.Bindings)
            {
                switch (binding)
                {
                    case EnvironmentBinding env:
                        _lines.Add(Set(env.Name, env.Value is {} value ? Quote(value) : FromScriptDir(Join(dir, env.Insert)), env.Mode));
                        break;
                    case ExecutableInVar exe:
                        _lines.Add(Set(exe.Name, FromScriptDir(Join(BinDir, AddExecutable(implementation, dir, exe))), EnvironmentMode.Replace));
                        break;
                    case ExecutableInPath exe:
                        AddExecutable(implementation, dir, exe);
                        if (!_binOnPath) _lines.Add(Set("PATH", FromScriptDir(BinDir), EnvironmentMode.Prepend));
                        _binOnPath = true;
                        break;
                }
            }
        }

        var main = selections.Implementations.FirstOrDefault(x => x.InterfaceUri == selections.InterfaceUri)
                ?? throw new ArgumentException($"No implementation is selected for {selections.InterfaceUri}.", nameof(selections));
        var (path, arguments) = GetCommand(main, selections.Command);
        _start = Start(FromScriptDir(Join(getDirName(main), path)), arguments);
    }

    /// <summary>Gets the launcher script. Call <see cref="Inject"/> first.</summary>
    public string GetLauncher() => Launcher([.._lines, _start ?? throw new InvalidOperationException("Call Inject() first.")]);

    /// <summary>Gets the executables for bin/. Their names include any extension.</summary>
    public IEnumerable<(string Name, byte[] Content)> GetExecutables() => _executables.Select(x => (x.Key, x.Value));

    // The scripting of the target OS. Paths given to FromScriptDir() are relative to the script's folder (for bin/ executables, the folder above);
    // Start() adds the script's own arguments and passes on the exit code.
    private protected abstract string ExecutableExtension { get; }
    private protected abstract char DirectorySeparator { get; }
    private protected abstract string Quote(string value);
    private protected abstract string FromScriptDir(string path);
    private protected abstract string Set(string name, string value, EnvironmentMode mode);
    private protected abstract string Start(string command, IEnumerable<string> arguments);
    private protected abstract string Launcher(IEnumerable<string> lines);
    private protected abstract byte[] Executable(string path, IEnumerable<string> arguments);

    private static bool IsPackage(ImplementationSelection implementation) => implementation.ID.StartsWithOrdinal("package:");

    private string Join(string dir, string? path)
        => string.IsNullOrEmpty(path) ? dir : dir + DirectorySeparator + path.Replace('/', DirectorySeparator);

    private static (string Path, List<string> Arguments) GetCommand(ImplementationSelection implementation, string name)
    {
        string where = $"of the implementation {implementation.ID} of {implementation.InterfaceUri}";
        var command = implementation.Commands.FirstOrDefault(x => x.Name == name) ?? throw new ArgumentException($"There is no command '{name}' {where}.");
        return string.IsNullOrEmpty(command.Path) ? throw new ArgumentException($"The command '{name}' {where} has no path.") : (command.Path, command.Arguments);
    }

    private string AddExecutable(ImplementationSelection implementation, string dir, ExecutableInBinding binding)
    {
        string name = binding.Name + ExecutableExtension;
        var (path, arguments) = GetCommand(implementation, binding.Command);
        _executables[name] = Executable(Join(dir, path), arguments);
        return name;
    }
}
