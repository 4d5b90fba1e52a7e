/*
 * Fills in the POSIX side of LauncherScriptBuilder: the base builder calls these overrides for
 * quoting, exports and the final exec. The launcher and each bin/ executable first store their own
 * absolute folder in a variable, so paths into implementations resolve from wherever the script
 * sits.
 */
using System.Text;
using ZeroInstall.Model;
using ZeroInstall.Model.Selection;

namespace ZeroInstall.Services.Executors;

// A /bin/sh launcher and sh executables in bin/, for anything but Windows.
internal sealed class PosixLauncherScriptBuilder(Func<ImplementationSelection, string> getDirName) : LauncherScriptBuilder(getDirName)
{
    public override string LauncherExtension => ".sh";
    /// <summary>
    /// No BOM is written, because bytes ahead of #! would keep the shebang line from being read.
    /// </summary>
    public override Encoding Encoding { get; } = new UTF8Encoding(false);
    private protected override string ExecutableExtension => "";
    private protected override char DirectorySeparator => '/';

    /// <summary>
    /// Single quotes stop all expansion. An embedded quote closes the string, adds an escaped quote
    /// and reopens it, so it's becomes 'it'\''s'.
    /// </summary>
    private protected override string Quote(string value) => "'" + value.Replace("'", @"'\''") + "'";

    private protected override string FromScriptDir(string path) => $"\"${DirVariable}\"/{Quote(path)}";

    /// <summary>
    /// The value arrives already quoted. With Prepend, ${NAME:+:$NAME} adds ":old" only when NAME
    /// is set and non-empty, so an unset variable gets no stray colon; Append mirrors this.
    /// </summary>
    private protected override string Set(string name, string value, EnvironmentMode mode) => mode switch
    {
        EnvironmentMode.Prepend => $"export {name}={value}\"${{{name}:+:${name}}}\"",
        EnvironmentMode.Append => $"export {name}=\"${{{name}:+${name}:}}\"{value}",
        _ => $"export {name}={value}"
    };

    /// <summary>
    /// exec replaces the shell, so the program's exit code reaches the caller, and "$@" passes the
    /// script's own arguments after the fixed ones.
    /// </summary>
    private protected override string Start(string command, IEnumerable<string> arguments)
        => string.Join(" ", ["exec", command, ..arguments.Select(Quote), "\"$@\""]);

    private protected override string Launcher(IEnumerable<string> lines) => Script("", lines);

    /// <summary>
    /// Passing "/.." points the folder variable one level above bin/, so executables use the same
    /// relative paths as the launcher.
    /// </summary>
    private protected override byte[] Executable(string path, IEnumerable<string> arguments)
        => Encoding.GetBytes(Script("/..", [Start(FromScriptDir(path), arguments)]));

    // Keeps the absolute path of the script's folder (plus up) in the folder variable, then runs the lines.
    private static string Script(string up, IEnumerable<string> lines)
        => string.Join("\n", ["#!/bin/sh", $"{DirVariable}=$(CDPATH= cd -- \"$(dirname -- \"$0\"){up}\" && pwd) || exit 1", ..lines, ""]);
}
