using NanoByte.Common.Tasks;
using ZeroInstall.Store.Manifests;

namespace ZeroInstall.Store.FileSystem;

/// <summary>
/// Walks a directory in ordinal order of names, depth first, and hands every entry to a <see cref="ManifestBuilder"/>.
/// Symbolic links are recorded with their target and not followed. The root's own .manifest is skipped.
/// </summary>
/// <param name="path">The directory to walk.</param>
/// <param name="builder">Receives the entries.</param>
public sealed class ReadDirectory(string path, ManifestBuilder builder) : ITask
{
    /// <inheritdoc/>
    public void Run() => Walk(new DirectoryInfo(path), "");

    private void Walk(DirectoryInfo directory, string prefix)
    {
        foreach (var info in directory.EnumerateFileSystemInfos().OrderBy(x => x.Name, StringComparer.Ordinal))
        {
            if (prefix == "" && info.Name == ".manifest") continue;

            string relative = prefix + info.Name;
            if (info.LinkTarget is {} target)
                builder.Add(new ManifestSymlink(relative, target));
            else if (info is DirectoryInfo subdirectory)
            {
                builder.Add(new ManifestDirectory(relative));
                Walk(subdirectory, relative + "/");
            }
            else if (info is FileInfo file)
            {
                string hash;
                using (var stream = file.OpenRead()) hash = builder.Format.Hash(stream);
                long mtime = new DateTimeOffset(file.LastWriteTimeUtc).ToUnixTimeSeconds();
                builder.Add(new ManifestFile(relative, hash, mtime, file.Length, ImplFileUtils.IsExecutable(file)));
            }
        }
    }
}
