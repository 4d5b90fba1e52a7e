using System.Text;
using System.Text.RegularExpressions;
using ZeroInstall.Model;
using ZeroInstall.Model.Selection;

namespace ZeroInstall.Services.Executors;

// A PowerShell launcher with a .cmd wrapper, and .cmd executables in bin/, for Windows.
internal sealed class WindowsLauncherScriptBuilder(Func<ImplementationSelection, string> getDirName) : LauncherScriptBuilder(getDirName)
{
    public override string LauncherExtension => ".ps1";
    public override Encoding Encoding { get; } = new UTF8Encoding(true);
    private protected override string ExecutableExtension => ".cmd";
    private protected override char DirectorySeparator => '\\';

    public override (string ext, byte[] script)? GetWrapper()
        => (".cmd", Cmd("powershell.exe -NoProfile -ExecutionPolicy Bypass -File \"%~dpn0.ps1\" %*"));

    // PowerShell also takes the typographic single quotes (U+2018 to U+201B) as quotes; doubling escapes each.
    private protected override string Quote(string value) => "'" + Regex.Replace(value, "['\u2018-\u201B]", "$0$0") + "'";

    private protected override string FromScriptDir(string path) => $"($PSScriptRoot + {Quote(@"\" + path)})";

    private protected override string Set(string name, string value, EnvironmentMode mode) => mode switch
    {
        EnvironmentMode.Prepend => $"$env:{name} = {value} + $(if ($env:{name}) {{ ';' + $env:{name} }})",
        EnvironmentMode.Append => $"$env:{name} = $(if ($env:{name}) {{ $env:{name} + ';' }}) + {value}",
        _ => $"$env:{name} = {value}"
    };

    private protected override string Start(string command, IEnumerable<string> arguments)
        => string.Join(" ", ["&", command, ..arguments.Select(Quote), "@args"]) + "\r\nexit $LASTEXITCODE";

    private protected override string Launcher(IEnumerable<string> lines)
        => string.Join("\r\n", ["$ErrorActionPreference = 'Stop'", ..lines, ""]);

    private protected override byte[] Executable(string path, IEnumerable<string> arguments)
        => Cmd(string.Join(" ", [$"\"%~dp0..\\{path.Replace("%", "%%")}\"", ..arguments.Select(CmdQuote), "%*"]));

    private static byte[] Cmd(string line) => Encoding.UTF8.GetBytes($"@echo off\r\n{line}\r\nexit /b %ERRORLEVEL%\r\n");

    // Quotes for the program's parser: a quote is escaped with a backslash, and backslashes before it are doubled.
    // cmd.exe toggles its own quoting at every quote, so literal quotes go outside the quoted parts, escaped with ^.
    private static string CmdQuote(string value)
    {
        if (value.Length == 0) return "\"\"";

        var builder = new StringBuilder();
        bool open = false;
        int backslashes = 0;
        foreach (char c in value)
        {
            if (c == '\\') backslashes++;
            else
            {
                if (c == '"') builder.Append(open ? "\"" : "").Append('\\', 2 * backslashes + 1).Append("^\"");
                else builder.Append(open ? "" : "\"").Append('\\', backslashes).Append(c == '%' ? "%%" : c.ToString());
                open = c != '"';
                backslashes = 0;
            }
        }
        return builder.Append('\\', open ? 2 * backslashes : backslashes).Append(open ? "\"" : "").ToString();
    }
}
