/*
 * Drives LauncherScriptBuilder the way callers do: For picks a builder by OS, Inject takes the
 * selections, and GetLauncher and GetExecutables return the launcher text and the bin/ files. The
 * main case writes these to disk next to fake implementation scripts and runs the launcher under
 * /bin/sh. It then checks the resulting variables, arguments and exit code. The other cases check
 * that a package implementation adds nothing and that an unknown command is refused.
 */
using System.Diagnostics;
using ZeroInstall.Model;
using ZeroInstall.Model.Selection;
using ZeroInstall.Services.Executors;
using ZeroInstall.Store.Implementations;

namespace ZeroInstall.Services;

public sealed class LauncherScriptBuilderTests : IDisposable
{
    private static readonly FeedUri _app = new("https://example.com/app");
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own temporary folder, and
    /// Dispose deletes it afterwards.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("launcher-").FullName;

    public void Dispose() => Directory.Delete(_dir, recursive: true);

    /// <summary>
    /// Any call to GetPath fails the test, which shows the builder took folders only from the
    /// getDirName function it was given.
    /// </summary>
    private sealed class NoStore : IImplementationStore
    {
        public string GetPath(ImplementationSelection implementation) => throw new InvalidOperationException("The store was asked.");
    }

    private void Write(string relativePath, byte[] content)
    {
        string path = Path.Combine(_dir, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllBytes(path, content);
        // This is mode 0755, so helper.sh and the bin/ files can be started directly, as "$HELPER"
        // and the PATH lookup do.
        if (!OperatingSystem.IsWindows()) File.SetUnixFileMode(path, (UnixFileMode)0b111_101_101);
    }

    [Fact]
    public void PosixLauncherSetsVariablesAndStartsCommandsUnderSh()
    {
        // On Windows the test returns early and passes without running any shell.
        if (OperatingSystem.IsWindows()) return;
        // The space in this folder name checks that paths are quoted everywhere they are used.
        const string implDir = "app impl";
        var builder = LauncherScriptBuilder.For(OS.Linux, new NoStore(), _ => implDir);
        builder.Inject(new()
        {
            InterfaceUri = _app,
            Implementations =
            [
                new()
                {
                    // PRE gets two Prepend bindings, so the later one must land in front. APP
                    // tests Append with both kinds of quote, REP tests Replace, and the last two
                    // reach the helper command through a variable and through PATH.
                    InterfaceUri = _app, ID = "sha256new_app",
                    Commands =
                    [
                        new() {Path = "show.sh", Arguments = ["it's \"main\""]},
                        new() {Name = "helper", Path = "helper.sh", Arguments = ["fixed arg"]}
                    ],
                    Bindings =
                    [
                        new EnvironmentBinding {Name = "PRE", Insert = "lib"},
                        new EnvironmentBinding {Name = "PRE", Insert = ""},
                        new EnvironmentBinding {Name = "APP", Value = "a 'b' \"c\"", Mode = EnvironmentMode.Append},
                        new EnvironmentBinding {Name = "REP", Value = "new value", Mode = EnvironmentMode.Replace},
                        new ExecutableInVar {Name = "HELPER", Command = "helper"},
                        new ExecutableInPath {Name = "helper-cmd", Command = "helper"}
                    ]
                }
            ]
        });

        Write("launcher.sh", builder.Encoding.GetBytes(builder.GetLauncher()));
        // Executables go under bin/ because each one resolves its folder one level up, to the
        // folder holding launcher.sh.
        foreach (var (name, content) in builder.GetExecutables()) Write(Path.Combine("bin", name), content);
        // show.sh prints one line per variable and argument, calls the helper both ways, and exits
        // with 3 so the exit code can be traced through exec.
        Write(Path.Combine(implDir, "show.sh"), """
            #!/bin/sh
            printf '%s\n' "PRE=$PRE" "APP=$APP" "REP=$REP" "$@"
            "$HELPER" var
            helper-cmd path
            exit 3
            """u8.ToArray());
        Write(Path.Combine(implDir, "helper.sh"), "#!/bin/sh\nprintf 'helper %s\\n' \"$@\"\n"u8.ToArray());

        // The arguments hold a space and both quote kinds, to show they pass through "$@"
        // unchanged.
        var startInfo = new ProcessStartInfo("/bin/sh") {WorkingDirectory = _dir, RedirectStandardOutput = true, ArgumentList = {"launcher.sh", "x y", "q'\""}};
        // With PRE unset, no trailing colon may appear. APP and REP start as "old" so that Append
        // visibly keeps the old value and Replace drops it.
        startInfo.Environment.Remove("PRE");
        startInfo.Environment["APP"] = "old";
        startInfo.Environment["REP"] = "old";
        using var process = Process.Start(startInfo)!;
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();

        string impl = Path.Combine(_dir, implDir);
        // Traced: the three variables, then show.sh's "$@", which is the fixed argument followed
        // by "x y" and q'". Next, "$HELPER var" prints its fixed argument and then "var", and
        // helper-cmd does the same with "path".
        Assert.Equal(
        [
            $"PRE={impl}:{impl}/lib", "APP=old:a 'b' \"c\"", "REP=new value", "it's \"main\"", "x y", "q'\"",
            "helper fixed arg", "helper var", "helper fixed arg", "helper path"
        ], output.Split('\n', StringSplitOptions.RemoveEmptyEntries));
        // The 3 from show.sh reaches the test only because every layer uses exec instead of
        // waiting on a child.
        Assert.Equal(3, process.ExitCode);
    }

    [Fact]
    public void PackageImplementationLeavesNoLineAndAsksForNoFolder()
    {
        var main = new ImplementationSelection {InterfaceUri = _app, ID = "sha256new_app", Commands = [new() {Path = "app.exe"}]};
        var package = new ImplementationSelection
        {
            InterfaceUri = new("https://example.com/lib"), ID = "package:deb:lib:1.0",
            Commands = [new() {Path = "lib.exe"}],
            Bindings = [new EnvironmentBinding {Name = "LIB"}, new ExecutableInPath {Name = "lib"}]
        };
        string Launcher(params List<ImplementationSelection> implementations)
        {
            // getDirName throws for every selection except main, so any request for the package's
            // folder fails the test.
            var builder = LauncherScriptBuilder.For(OS.Windows, new NoStore(), x => x == main ? "app" : throw new InvalidOperationException($"Asked for the folder of {x.ID}"));
            builder.Inject(new() {InterfaceUri = _app, Implementations = implementations});
            // Neither implementation gives an executable, so the list must be empty on the Windows
            // builder.
            Assert.Empty(builder.GetExecutables());
            return builder.GetLauncher();
        }

        // Equal launchers show that the package adds no line, even though it has a command and
        // bindings.
        Assert.Equal(Launcher(main), Launcher(package, main));
    }

    [Fact]
    public void MissingCommandIsAnError()
    {
        var builder = LauncherScriptBuilder.For(OS.Linux, new NoStore(), _ => "app");
        // Inject itself throws when the requested command is not among the main implementation's
        // commands, before any script is built.
        var exception = Assert.Throws<ArgumentException>(() => builder.Inject(new()
        {
            InterfaceUri = _app,
            Command = "missing",
            Implementations = [new() {InterfaceUri = _app, ID = "sha256new_app", Commands = [new() {Path = "app"}]}]
        }));
        Assert.Contains("missing", exception.Message);
    }
}
