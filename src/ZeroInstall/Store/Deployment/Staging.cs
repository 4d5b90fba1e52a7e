using NanoByte.Common.Tasks;

namespace ZeroInstall.Store.Deployment;

/// <summary>
/// Helpers shared by <see cref="DeployDirectory"/> and <see cref="ClearDirectory"/>.
/// </summary>
internal static class Staging
{
    /// <summary>Runs <paramref name="action"/> as an <see cref="ITask"/>.</summary>
    public static void Run(this ITaskHandler handler, Action action) => handler.RunTask(new ActionTask(action));

    /// <summary>A new hidden path beside <paramref name="path"/>; its name never starts with a digest prefix.</summary>
    public static string PathBeside(string path, string suffix)
    {
        string fullPath = Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));
        return Path.Combine(Path.GetDirectoryName(fullPath)!, $".{Path.GetFileName(fullPath)}.{Guid.NewGuid():N}.{suffix}");
    }

    /// <summary>Moves a file or a link (without following it) to <paramref name="to"/>, replacing a file or link there.</summary>
    public static void MoveEntry(string from, string to)
    {
        // A link to a directory must be moved and deleted as a directory
        if (new FileInfo(to).LinkTarget != null)
        {
            if (Directory.Exists(to)) Directory.Delete(to);
            else File.Delete(to);
        }
        if (new FileInfo(from).LinkTarget != null && Directory.Exists(from)) Directory.Move(from, to);
        else File.Move(from, to, overwrite: true);
    }

    private sealed class ActionTask(Action action) : ITask
    {
        public void Run() => action();
    }
}
