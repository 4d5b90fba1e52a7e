/*
 * Checks Materializer against a store folder in which each implementation lives under its manifest
 * digest. Each test builds selections with a stored or local implementation plus a package
 * implementation, calls Materialize into a target folder and inspects the result. Run executes the
 * produced launcher or bin/ file under /bin/sh, and each run.sh echoes its message, APP_HOME and
 * its arguments, so one output line shows which copy ran, where it was found and what it received.
 */
using System.Diagnostics;
using NanoByte.Common.Tasks;
using ZeroInstall.Model;
using ZeroInstall.Model.Selection;
using ZeroInstall.Store.FileSystem;
using ZeroInstall.Store.Implementations;
using ZeroInstall.Store.Manifests;

namespace ZeroInstall.Services.Executors;

/// <summary>
/// One test for each job of <see cref="Materializer"/>, as a caller uses it, in a temporary directory.
/// </summary>
public sealed class MaterializerTests : IDisposable
{
    private static readonly FeedUri _app = new("https://example.com/app");
    private readonly string _root = Directory.CreateTempSubdirectory("materializer-").FullName;
    private string Store => Path.Combine(_root, "store");
    private string Target => Path.Combine(_root, "target");

    public void Dispose() => Directory.Delete(_root, recursive: true);

    private sealed class FolderStore(string storeDir) : IImplementationStore
    {
        /// <summary>
        /// LocalPath wins when set; an empty or null one falls back to store/ID.
        /// </summary>
        public string GetPath(ImplementationSelection implementation)
            => string.IsNullOrEmpty(implementation.LocalPath) ? Path.Combine(storeDir, implementation.ID) : implementation.LocalPath;
    }

    /// <summary>
    /// By default files are copied, nothing is cleaned and the target is Linux.
    /// </summary>
    private Materializer Materializer(bool useLinks = false, bool clean = false, OS os = OS.Linux)
        => new(new FolderStore(Store), new SilentTaskHandler()) {UseLinks = useLinks, Clean = clean, TargetOS = os};

    /// <summary>Makes an implementation whose command prints a message, the bound variable and its arguments.</summary>
    private string MakeImplementation(string path, string message)
    {
        Directory.CreateDirectory(path);
        File.WriteAllText(Path.Combine(path, "run.sh"), $"#!/bin/sh\necho \"{message} $APP_HOME $*\"\n");
        ImplFileUtils.SetExecutable(Path.Combine(path, "run.sh"));
        return path;
    }

    private static Manifest ReadManifest(string path)
    {
        var builder = new ManifestBuilder(ManifestFormat.Sha256New);
        // ReadDirectory walks the folder into the builder; SilentTaskHandler runs it to completion
        // before the manifest is read.
        new SilentTaskHandler().RunTask(new ReadDirectory(path, builder));
        return builder.Manifest;
    }

    /// <summary>Makes an implementation in the store, named by its digest, and returns the digest.</summary>
    private string MakeStored(string message)
    {
        // The same staging folder is reused and then moved away, so two calls with one message
        // give one digest, and Directory.Move then fails because that folder already exists.
        var manifest = ReadManifest(MakeImplementation(Path.Combine(_root, "staging"), message));
        string digest = manifest.CalculateDigest();
        Directory.CreateDirectory(Store);
        Directory.Move(Path.Combine(_root, "staging"), Path.Combine(Store, digest));
        manifest.Save(Path.Combine(Store, digest, ".manifest"));
        return digest;
    }

    /// <summary>
    /// The Replace binding with an empty Insert sets APP_HOME to the implementation folder itself.
    /// The package implementation has no commands and must leave no folder in the target.
    /// </summary>
    private static Selections Select(string id, string? localPath = null, params Binding[] bindings) => new()
    {
        InterfaceUri = _app,
        Implementations =
        [
            new()
            {
                InterfaceUri = _app, ID = id, LocalPath = localPath,
                Commands = [new() {Path = "run.sh", Arguments = ["--flag"]}],
                Bindings = [new EnvironmentBinding {Name = "APP_HOME", Insert = "", Mode = EnvironmentMode.Replace}, ..bindings]
            },
            new() {InterfaceUri = new("https://example.com/native"), ID = "package:deb:native:1.0"}
        ]
    };

    private static string Run(string launcher, params string[] arguments)
    {
        var startInfo = new ProcessStartInfo("/bin/sh", [launcher, ..arguments]) {RedirectStandardOutput = true};
        using var process = Process.Start(startInfo)!;
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // Trim drops the newline that echo adds.
        return output.Trim();
    }

    /// <summary>
    /// LinkTarget is non-null only for a link, not for a copied folder.
    /// </summary>
    private static bool IsLink(string path) => new DirectoryInfo(path).LinkTarget != null;

    [Fact]
    public void CopiesFromStoreAndWritesLauncher()
    {
        string digest = MakeStored("hello");
        var selections = Select(digest, bindings: new ExecutableInPath {Name = "app"});

        string launcher = Materializer().Materialize(selections, Target, "app");

        Assert.Equal(Path.Combine(Target, "app.sh"), launcher);
        Assert.True(File.Exists(Path.Combine(Target, digest, ".manifest")));
        // In ordinal order these are exactly the four entries, so the package implementation left
        // nothing behind.
        Assert.Equal(["app.selections.xml", "app.sh", "bin", digest], Directory.GetFileSystemEntries(Target).Select(Path.GetFileName).Order(StringComparer.Ordinal));
        Assert.Equal(digest, Selections.LoadXml(Path.Combine(Target, "app.selections.xml")).Implementations[0].ID);
        // Traced: the message, APP_HOME as the copied folder, the fixed --flag, then a and b.
        Assert.Equal($"hello {Path.Combine(Target, digest)} --flag a b", Run(launcher, "a", "b"));
        Assert.EndsWith("--flag c", Run(Path.Combine(Target, "bin", "app"), "c"));

        // Each of these names is refused: bin in either case, a parent reference, a path with a
        // separator and the empty name.
        foreach (string name in new[] {"bin", "BIN", "..", "a/b", ""})
            Assert.ThrowsAny<ArgumentException>(() => Materializer().Materialize(selections, Target, name));
    }

    [Fact]
    public void CopiesLocalPathUnderComputedDigest()
    {
        string local = MakeImplementation(Path.Combine(_root, "local"), "local");
        string digest = ReadManifest(local).CalculateDigest();

        // The ID "local-app" is not a digest, so the copy is named by the digest computed from the
        // folder's content.
        Materializer().Materialize(Select("local-app", local), Target, "app");

        Assert.Equal(digest, ReadManifest(Path.Combine(Target, digest)).CalculateDigest());
        // A target inside the folder being copied fails with IOException.
        Assert.Throws<IOException>(() => Materializer().Materialize(Select("local-app", local), Path.Combine(local, "target"), "app"));
    }

    [Fact]
    public void LinksReplaceCopiesOnlyWithClean()
    {
        string digest = MakeStored("hello");
        string implementation = Path.Combine(Target, digest);

        Materializer(useLinks: true).Materialize(Select(digest), Path.Combine(_root, "linked"), "app");
        // In a fresh target, UseLinks makes the implementation folder a link to the store folder.
        Assert.Equal(Path.Combine(Store, digest), new DirectoryInfo(Path.Combine(_root, "linked", digest)).LinkTarget);

        Materializer().Materialize(Select(digest), Target, "app");
        // Without Clean, an existing copy is kept even when links are asked for.
        Materializer(useLinks: true).Materialize(Select(digest), Target, "app");
        Assert.False(IsLink(implementation));

        Materializer(useLinks: true, clean: true).Materialize(Select(digest), Target, "app");
        Assert.True(IsLink(implementation));
        // Replacing the copy with a link removed only the copy, and the store's files remain.
        Assert.True(File.Exists(Path.Combine(Store, digest, "run.sh")));
    }

    [Fact]
    public void CleanRemovesWhatIsNoLongerSelected()
    {
        string oldDigest = MakeStored("old"), newDigest = MakeStored("new");
        // The old selection's ExecutableInPath binding creates bin/old, and cleaning must remove
        // it.
        Materializer().Materialize(Select(oldDigest, bindings: new ExecutableInPath {Name = "old"}), Target, "app");
        // A folder whose name does not match its manifest is not proven to be an implementation
        string mismatched = Path.Combine(Target, "sha256new_mismatched");
        Directory.CreateDirectory(mismatched);
        // The copied manifest belongs to another folder, so its digest does not match this
        // folder's name.
        File.Copy(Path.Combine(Store, oldDigest, ".manifest"), Path.Combine(mismatched, ".manifest"));

        string launcher = Materializer(clean: true).Materialize(Select(newDigest), Target, "app");

        Assert.False(Directory.Exists(Path.Combine(Target, oldDigest)));
        // The new selection has no ExecutableInPath binding, so Clean removes the whole bin
        // folder.
        Assert.False(Directory.Exists(Path.Combine(Target, "bin")));
        Assert.True(Directory.Exists(mismatched));
        Assert.StartsWith("new ", Run(launcher));
    }

    [Fact]
    public void WindowsTargetGetsPowerShellLauncherAndWrapper()
    {
        string digest = MakeStored("hello");

        string launcher = Materializer(os: OS.Windows).Materialize(Select(digest), Target, "app");

        Assert.Equal(Path.Combine(Target, "app.cmd"), launcher);
        // A Windows target returns a .cmd launcher, and the .ps1 it writes starts with the UTF-8
        // byte order mark.
        Assert.Equal([0xEF, 0xBB, 0xBF], File.ReadAllBytes(Path.Combine(Target, "app.ps1"))[..3]);
    }
}
