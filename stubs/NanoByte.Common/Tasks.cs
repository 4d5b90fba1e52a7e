// Stands in for NanoByte.Common (not served here): tasks and the handlers that run them.
namespace NanoByte.Common.Tasks;

/// <summary>
/// A unit of work that an <see cref="ITaskHandler"/> runs.
/// </summary>
public interface ITask
{
    /// <summary>Does the work.</summary>
    void Run();
}

/// <summary>
/// Runs tasks and reports on them to the user.
/// </summary>
public interface ITaskHandler
{
    /// <summary>Runs <paramref name="task"/> and returns once it is done.</summary>
    void RunTask(ITask task);
}

/// <summary>
/// Runs tasks on the calling thread without reporting on them.
/// </summary>
public class SilentTaskHandler : ITaskHandler
{
    /// <inheritdoc/>
    public void RunTask(ITask task)
    {
        #region Sanity checks
        if (task == null) throw new ArgumentNullException(nameof(task));
        #endregion

        task.Run();
    }
}
