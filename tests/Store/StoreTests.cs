/*
 * Builds a small implementation tree in a temporary directory, reads it into a Sha256New manifest
 * and checks that saving and loading, deploying and clearing keep that manifest's digest and the
 * expected set of entries. Each test gets a fresh directory from the field initializer, and
 * Dispose removes it. MakeImplementation always writes to the same "source" folder, so a test
 * calls it once. Read and Entries turn a directory into a digest and a sorted list of relative
 * paths that the assertions compare.
 */
using NanoByte.Common.Tasks;
using ZeroInstall.Store.Deployment;
using ZeroInstall.Store.FileSystem;
using ZeroInstall.Store.Manifests;

namespace ZeroInstall.Store;

/// <summary>
/// Tests of the rules that copying and clearing implementations rest on, each in a temporary directory.
/// </summary>
public sealed class StoreTests : IDisposable
{
    /// <summary>
    /// Each test runs on its own instance, so it also gets its own uniquely named directory.
    /// </summary>
    private readonly string _tempDir = Directory.CreateTempSubdirectory("store-tests-").FullName;
    private readonly ITaskHandler _handler = new SilentTaskHandler();

    /// <summary>
    /// The recursive delete also removes deploy targets and saved manifests made inside the
    /// directory.
    /// </summary>
    public void Dispose() => Directory.Delete(_tempDir, recursive: true);

    /// <summary>Makes a directory, a file, an executable file with a past mtime and (except on Windows) a symlink.</summary>
    private string MakeImplementation()
    {
        string path = Path.Combine(_tempDir, "source");
        Directory.CreateDirectory(Path.Combine(path, "sub"));
        File.WriteAllText(Path.Combine(path, "sub", "data.txt"), "data");
        File.WriteAllText(Path.Combine(path, "run.sh"), "#!/bin/sh\n");
        ImplFileUtils.SetExecutable(Path.Combine(path, "run.sh"));
        // Gives the executable a fixed timestamp rather than the moment of writing, so a copy must
        // carry that timestamp over for its manifest to match.
        File.SetLastWriteTimeUtc(Path.Combine(path, "run.sh"), new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc));
        // The symlink target is relative, so it still resolves after the tree is copied to another
        // place.
        if (!OperatingSystem.IsWindows()) File.CreateSymbolicLink(Path.Combine(path, "link"), "sub/data.txt");
        return path;
    }

    private Manifest Read(string path)
    {
        var builder = new ManifestBuilder(ManifestFormat.Sha256New);
        // ReadDirectory feeds each entry into the builder, so the manifest is read only after the
        // task has finished.
        _handler.RunTask(new ReadDirectory(path, builder));
        return builder.Manifest;
    }

    /// <summary>
    /// Ordinal sorting makes the list independent of enumeration order and culture, so two trees
    /// compare element by element.
    /// </summary>
    private string[] Entries(string path)
        => Directory.GetFileSystemEntries(path, "*", SearchOption.AllDirectories)
                    .Select(x => Path.GetRelativePath(path, x)).Order(StringComparer.Ordinal).ToArray();

    #region Manifests
    [Fact]
    public void SavedManifestLoadsWithSameDigest()
    {
        var manifest = Read(MakeImplementation());
        string path = Path.Combine(_tempDir, "saved.manifest");
        manifest.Save(path);

        Assert.Equal(manifest.CalculateDigest(), Manifest.Load(path, ManifestFormat.Sha256New).CalculateDigest());
    }

    /// <summary>
    /// The "sha1new" prefix is rejected with NotSupportedException rather than being mapped to some
    /// other format.
    /// </summary>
    [Fact]
    public void UnknownPrefixIsNotSupported()
        => Assert.Throws<NotSupportedException>(() => ManifestFormat.FromPrefix("sha1new_0123"));
    #endregion

    #region Deployment
    [Fact]
    public void CommittedDeployHasSameManifest()
    {
        string source = MakeImplementation();
        var manifest = Read(source);
        // The destination's parent "target" does not exist yet, and the last path segment is the
        // digest.
        string destination = Path.Combine(_tempDir, "target", manifest.CalculateDigest());

        using (var deploy = new DeployDirectory(source, manifest, destination, _handler))
        {
            deploy.Stage();
            deploy.Commit();
        }

        Assert.Equal(manifest.CalculateDigest(), Read(destination).CalculateDigest());
        Assert.Equal(manifest.CalculateDigest(), Manifest.Load(Path.Combine(destination, ".manifest"), ManifestFormat.Sha256New).CalculateDigest());
        // The deployed tree must equal the source plus the ".manifest" file that the deployment
        // writes.
        Assert.Equal(Entries(source).Append(".manifest").Order(StringComparer.Ordinal), Entries(destination));
    }

    [Fact]
    public void DeployDisposedBeforeCommitLeavesNothing()
    {
        string source = MakeImplementation();
        var manifest = Read(source);
        // The parent is created empty, so any leftover staging or destination entry would fail
        // Assert.Empty.
        string target = Directory.CreateDirectory(Path.Combine(_tempDir, "target")).FullName;

        using (var deploy = new DeployDirectory(source, manifest, Path.Combine(target, manifest.CalculateDigest()), _handler))
            deploy.Stage();

        Assert.Empty(Directory.GetFileSystemEntries(target));
    }

    [Fact]
    public void ClearLeavesUnlistedFileAndItsDirectory()
    {
        string path = MakeImplementation();
        var manifest = Read(path);
        // Places a ".manifest" in the directory, as a deployment leaves one.
        manifest.Save(Path.Combine(path, ".manifest"));
        // This file is not listed in the manifest.
        File.WriteAllText(Path.Combine(path, "sub", "notes.txt"), "mine");

        using (var clear = new ClearDirectory(path, manifest, _handler))
        {
            clear.Stage();
            clear.Commit();
        }

        // Every listed entry is removed, and so is ".manifest". Only the unlisted file and the
        // directory that holds it remain.
        Assert.Equal(["sub", Path.Combine("sub", "notes.txt")], Entries(path));
        // No temporary or backup directories may be left next to the cleared one.
        Assert.Equal([path], Directory.GetFileSystemEntries(_tempDir)); // Nothing left beside it
    }
    #endregion
}
