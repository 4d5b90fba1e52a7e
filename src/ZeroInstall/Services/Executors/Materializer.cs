/*
 * Materializes a set of selections into a self-contained directory. Each selected implementation
 * is resolved to a source directory, a manifest and a digest, and the digest names its
 * subdirectory. A launcher script, an optional wrapper and helper executables are generated so
 * that they point at those subdirectories. The implementations are then copied or linked in, and
 * the selections are saved next to the launcher. Locating comes first because the launcher builder
 * looks up directory names by interface URI, and optional cleanup runs last so that only entries
 * not produced by this run are removed.
 */
using System.Diagnostics;
using NanoByte.Common;
using NanoByte.Common.Native;
using NanoByte.Common.Storage;
using NanoByte.Common.Tasks;
using ZeroInstall.Model;
using ZeroInstall.Model.Selection;
using ZeroInstall.Store;
using ZeroInstall.Store.Deployment;
using ZeroInstall.Store.FileSystem;
using ZeroInstall.Store.Implementations;
using ZeroInstall.Store.Manifests;

namespace ZeroInstall.Services.Executors;

/// <summary>
/// Prepares a set of selections for disk-based execution.
/// </summary>
public class Materializer(IImplementationStore implementationStore, ITaskHandler handler)
{
    /// <summary>
    /// The operating system to generate a launcher for. Usually equal to <see cref="Architecture.CurrentSystem"/>.<see cref="Architecture.OS"/>.
    /// </summary>
    public OS TargetOS { get; init; } = Architecture.CurrentSystem.OS;

    /// <summary>Symlink implementations instead of copying them.</summary>
    public bool UseLinks { get; init; }

    /// <summary>
    /// Remove stale/unused files and implementations from the target directory.
    /// </summary>
    public bool Clean { get; init; }

    /// <summary>
    /// Prepares materialization of a <see cref="Selections"/> in directory form.
    /// </summary>
    /// <param name="selections">A set of selections describing the implementations to materialize.</param>
    /// <param name="targetDir">The directory to materialize into.</param>
    /// <param name="launcherName">The name to give the launcher script or executable. Cannot contain invalid characters or directory separators.</param>
    /// <returns>The path to the generated launcher, e.g. as <paramref name="targetDir"/>/<paramref name="launcherName"/>[.bat/.cmd/.sh].</returns>
    /// <exception cref="IOException">Materialization failed. This could be caused by incorrect arguments or by hard drive I/O errors.</exception>
    public string Materialize(Selections selections, string targetDir, string launcherName)
    {
        #region Sanity checks
        if (selections == null) throw new ArgumentNullException(nameof(selections));
        if (string.IsNullOrEmpty(targetDir)) throw new ArgumentNullException(nameof(targetDir));
        if (string.IsNullOrEmpty(launcherName)) throw new ArgumentNullException(nameof(launcherName));
        // Separators, invalid file-name characters, "." and ".." are refused because the name is
        // combined directly with targetDir. Any casing of "bin" is refused because that
        // subdirectory holds the helper executables.
        if (launcherName.IndexOfAny(['/', '\\']) >= 0
         || launcherName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0
         || launcherName is ".." or "." or "bin"
         || launcherName.Equals("bin", StringComparison.OrdinalIgnoreCase))
            throw new ArgumentException(@$"Invalid launcher name: {launcherName}", nameof(launcherName));

        // Resolved before any paths are derived from it, so the launcher, bin and implementation
        // paths below are all absolute.
        targetDir = Paths.Absolute(targetDir);
        #endregion

        var implementations = LocateImplementations(selections, targetDir);

        // Generate launcher script with environment variables
        var injector = LauncherScriptBuilder.For(TargetOS, implementationStore, implementation => implementations[implementation.InterfaceUri].DirName);
        // The builder must receive the selections before its launcher text and executables are
        // read.
        injector.Inject(selections);
        string launcher = injector.GetLauncher();
        // Materialized as a list because it is enumerated twice: once to write the files and once
        // to build the keep-set for cleanup.
        var executables = injector.GetExecutables().ToList();

        // Must exist before deployment, which stages subdirectories inside it.
        Directory.CreateDirectory(targetDir);
        DeployImplementations(implementations.Values, targetDir);

        // Write launcher script for shell execution
        string path = Paths.Combine(targetDir, launcherName + injector.LauncherExtension);
        var encoding = injector.Encoding;
        // The encoding's preamble, such as a UTF-8 byte order mark, is written ahead of the script
        // text; for encodings without one nothing is prepended.
        WriteExecutable(path, [..encoding.GetPreamble(), ..encoding.GetBytes(launcher)]);

        // Write launcher wrapper
        if (injector.GetWrapper() is {} wrapper)
        {
            // Reassigning path means that, when a wrapper exists, the method returns the wrapper's
            // path rather than the script's.
            path = Paths.Combine(targetDir, launcherName + wrapper.ext);
            WriteExecutable(path, wrapper.script);
        }

        // Executables always go into this fixed subdirectory, which is why "bin" is forbidden as a
        // launcher name.
        string binDir = Paths.Combine(targetDir, "bin");
        WriteExecutables(executables, binDir);

        // Save selections to allow future on-disk modification
        selections.SaveXml(Paths.Combine(targetDir, launcherName + ".selections.xml"));

        if (Clean)
        {
            // Cleanup runs only after everything new is written, and keeps exactly the names
            // produced by this run.
            RemoveStaleExecutables(binDir, executables.Select(x => x.Name));
            RemoveStaleImplementations(targetDir, implementations.Values.Select(x => x.DirName));
        }

        return path;
    }

    #region Implementations
    /// <summary>
    /// Maps each interface URI to its source, manifest and target directory name. A later selection
    /// with the same interface URI overwrites an earlier entry.
    /// </summary>
    private Dictionary<FeedUri, ImplementationCopy> LocateImplementations(Selections selections, string targetDir)
    {
        #region Utility
        bool IsSameOrInside(string path, string dir)
        {
            // Trimming and then appending one separator makes "/a/b" and "/a/b/" compare equal. It
            // also stops "/a/bc" from counting as inside "/a/b", because "/a/bc/" does not start
            // with "/a/b/".
            static string Normalize(string x) => Paths.Absolute(x).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Case is ignored only on Windows, matching that platform's usual file-system
            // behavior.
            var comparison = WindowsUtils.IsWindows ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return Normalize(path).StartsWith(Normalize(dir), comparison);
        }
        #endregion

        var implementations = new Dictionary<FeedUri, ImplementationCopy>();
        foreach (var selection in selections.Implementations)
        {
            // Package-provided selections have no directory to copy, so they get no dictionary
            // entry and are never deployed.
            if (selection.ID.StartsWithOrdinal("package:"))
            {
                Log.Warn($"Not copying {selection.ID} because it is provided by a native package manager");
                continue;
            }

            string sourcePath = implementationStore.GetPath(selection);
            // A local path has no stored manifest, so one is computed from its contents.
            // Materializing into that directory itself, or into a subdirectory of it, is rejected
            // before anything is written.
            if (string.IsNullOrEmpty(selection.LocalPath))
            {
                // Copy from Zero Install store
                implementations[selection.InterfaceUri] = FromStore(sourcePath);
            }
            else
            {
                // Copy from local path (subject to rehash)
                if (IsSameOrInside(targetDir, sourcePath)) throw new IOException($"Cannot materialize into {targetDir} because it is inside the local implementation directory {sourcePath}.");
                implementations[selection.InterfaceUri] = FromLocalPath(sourcePath);
            }
        }

        return implementations;
    }

    private static ImplementationCopy FromStore(string sourcePath)
    {
        // The store directory's name is the digest. Its prefix selects the manifest format, and
        // the same name becomes the target subdirectory.
        string digest = Paths.FileName(sourcePath);
        var manifest = Manifest.Load(Paths.Combine(sourcePath, ".manifest"), ManifestFormat.FromPrefix(digest));
        return new ImplementationCopy(sourcePath, manifest, digest);
    }

    private ImplementationCopy FromLocalPath(string sourcePath)
    {
        // Hashes the local directory's current contents, run through the handler, so the resulting
        // digest names the copy after exactly what was read.
        var builder = new ManifestBuilder(ManifestFormat.Sha256New);
        handler.RunTask(new ReadDirectory(sourcePath, builder));
        return new ImplementationCopy(sourcePath, builder.Manifest, builder.Manifest.CalculateDigest());
    }

    /// <summary>
    /// DirName holds the digest. It serves both as the subdirectory name and as the keep-set entry
    /// during cleanup.
    /// </summary>
    private sealed record ImplementationCopy(string SourcePath, Manifest Manifest, string DirName);

    /// <summary>
    /// Copies are staged first and committed only after every staging step succeeds, so a failure
    /// while staging commits none of them.
    /// </summary>
    private void DeployImplementations(IEnumerable<ImplementationCopy> implementations, string targetDir)
    {
        var deployments = new List<DeployDirectory>();
        var uniqueNames = new HashSet<string>();
        try
        {
            foreach (var (sourcePath, manifest, digest) in implementations)
            {
                // Different interfaces can resolve to the same digest, and such an implementation
                // is deployed only once.
                if (!uniqueNames.Add(digest)) continue; // Deduplicate

                string destinationPath = Paths.Combine(targetDir, digest);

                if (UseLinks)
                {
                    // Replace existing copy
                    // Replace existing symlink
                    LinkImplementation(new(sourcePath, manifest, digest), destinationPath);
                }
                else
                {
                    // Replace symlink with copy
                    if (IsLink(destinationPath))
                    {
                        // Without Clean, an existing link is kept and no copy is made.
                        if (!Clean)
                        {
                            Log.Info($"Keeping existing link instead of replacing it with a copy: {destinationPath}");
                            continue;
                        }

                        Log.Debug($"Replacing link with copy: {destinationPath}");
                        DeleteLink(destinationPath);
                    }

                    // Only copy when not already present
                    if (File.Exists(Paths.Combine(destinationPath, ".manifest")))
                    {
                        // The presence of a .manifest file is taken as a complete copy; its
                        // contents are not re-verified here.
                        Log.Debug($"Implementation already present in {destinationPath}");
                    }
                    else
                    {
                        var deployment = new DeployDirectory(sourcePath, manifest, destinationPath, handler);
                        deployments.Add(deployment);
                        // The deployment is added to the list before staging, so the finally block
                        // disposes it even if Stage throws.
                        deployment.Stage();
                    }
                }
            }

            foreach (var deployment in deployments)
                deployment.Commit();
        }
        finally
        {
            // Runs on success and on failure, releasing every deployment that was added, committed
            // or not.
            foreach (var deployment in deployments)
                deployment.Dispose();
        }
    }

    private void LinkImplementation(ImplementationCopy implementation, string destinationPath)
    {
        // An existing link is always replaced, whatever the Clean setting, since it may point to a
        // different source.
        if (IsLink(destinationPath))
        {
            // Always replace existing symlinks
            DeleteLink(destinationPath);
        }
        else if (Directory.Exists(destinationPath))
        {
            // Replace existing copy
            if (!Clean)
            {
                Log.Info($"Keeping existing copy instead of replacing it with a link: {destinationPath}");
                return;
            }

            Log.Debug($"Replacing copy with link: {destinationPath}");
            // Removes only the files listed in the implementation's manifest from the existing
            // copy.
            using (var clear = new ClearDirectory(destinationPath, implementation.Manifest, handler))
            {
                clear.Stage();
                clear.Commit();
            }

            // If the directory survived clearing, it held extra files. Those are kept and the
            // operation fails rather than losing them.
            if (Directory.Exists(destinationPath))
                throw new IOException($"Cannot replace {destinationPath} with a link because it contains files that are not part of the implementation.");
        }

        // The link target is made absolute so it does not depend on the link's own location.
        FileUtils.CreateDirectoryLink(destinationPath, Paths.Absolute(implementation.SourcePath));
    }

    private static bool IsLink(string path)
    {
        try
        {
            // A missing path counts as not a link, which lets callers probe destinations that do
            // not exist yet.
            return File.GetAttributes(path).HasFlag(FileAttributes.ReparsePoint);
        }
        catch (Exception ex) when (ex is FileNotFoundException or DirectoryNotFoundException)
        {
            return false;
        }
    }

    private static void DeleteLink(string path)
    {
        // A directory link is removed with a non-recursive delete, so only the link goes and the
        // files it points to stay untouched.
        if (File.GetAttributes(path).HasFlag(FileAttributes.Directory))
            Directory.Delete(path); // Will not delete recursively
        else
            File.Delete(path);
    }
    #endregion

    #region Executables
    private static void WriteExecutables(IReadOnlyCollection<(string Name, byte[] Content)> executables, string binDir)
    {
        // bin is created only when there is something to put in it.
        if (executables.Count != 0) Directory.CreateDirectory(binDir);
        foreach (var (name, content) in executables)
            WriteExecutable(Paths.Combine(binDir, name), content);
    }

    // Ensure stale executables from earlier launcher versions are removed.
    private static void RemoveStaleExecutables(string binDir, IEnumerable<string> keep)
    {
        if (!Directory.Exists(binDir)) return;

        var keepSet = keep.ToHashSet();
        // Only plain files are considered; any subdirectories inside bin are left untouched.
        foreach (string path in Directory.GetFiles(binDir).Where(x => !keepSet.Contains(Paths.FileName(x))))
            File.Delete(path);

        // Deleted only when nothing at all remains, so unrelated subdirectories keep bin alive.
        if (Directory.GetFileSystemEntries(binDir).Length == 0) Directory.Delete(binDir);
    }

    private static void WriteExecutable(string path, byte[] content)
    {
        // The content is written and marked executable at a temporary path before commit, so the
        // final path never shows a partial or non-executable file.
        using var atomic = new AtomicWrite(path);
        File.WriteAllBytes(atomic.WritePath, content);
        ImplFileUtils.SetExecutable(atomic.WritePath);
        atomic.Commit();
    }

    // Ensure stale implementations from earlier launcher versions are removed.
    private void RemoveStaleImplementations(string targetDir, IEnumerable<string> keep)
    {
        var keepSet = keep.ToHashSet();
        foreach (string path in Directory.GetFileSystemEntries(targetDir))
        {
            string name = Paths.FileName(path);
            // Names whose prefix gives no known manifest format are skipped, which spares the
            // launcher, its selections file, bin and other user files.
            if (keepSet.Contains(name)) continue;

            ManifestFormat format;
            try
            {
                format = ManifestFormat.FromPrefix(name);
            }
            catch (NotSupportedException)
            {
                continue; // Unknown protocol, leave it alone
            }

            // Links are removed without inspecting their targets; a link's name alone is enough.
            if (IsLink(path))
            {
                Log.Info($"Removing link to implementation that is no longer selected: {path}");
                DeleteLink(path);
            }
            else if (Directory.Exists(path))
            {
                // A directory without a loadable manifest is left alone.
                var manifest = Manifest.TryLoad(Paths.Combine(path, ".manifest"), format);

                if (manifest != null)
                {
                    // Verify manifest integrity
                    if (manifest.CalculateDigest() != name)
                    {
                        Log.Debug($"Not removing {path} because its name does not match its manifest digest");
                        continue;
                    }

                    Log.Info($"Removing implementation that is no longer selected: {path}");
                    using var clear = new ClearDirectory(path, manifest, handler);
                    clear.Stage();
                    clear.Commit();
                }
            }
        }
    }
    #endregion
}
