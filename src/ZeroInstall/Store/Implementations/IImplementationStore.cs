using ZeroInstall.Model.Selection;

namespace ZeroInstall.Store.Implementations;

/// <summary>
/// Tells where implementations lie on disk.
/// </summary>
public interface IImplementationStore
{
    /// <summary>
    /// Gets the directory that holds an implementation.
    /// </summary>
    /// <param name="implementation">The implementation to locate.</param>
    /// <returns>The implementation's directory.</returns>
    string GetPath(ImplementationSelection implementation);
}
