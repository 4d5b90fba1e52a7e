// A start for the library: materializes a selections file into a target folder and prints the launcher's path.
using NanoByte.Common.Tasks;
using ZeroInstall.Model;
using ZeroInstall.Model.Selection;
using ZeroInstall.Services.Executors;
using ZeroInstall.Store.Implementations;

var options = args.Where(x => x.StartsWith("--")).ToList();
var positional = args.Where(x => !x.StartsWith("--")).ToList();
if (positional.Count != 4)
{
    Console.Error.WriteLine("Usage: Example <selections.xml> <store folder> <target folder> <launcher name> [--links] [--clean] [--os=<OS>]");
    return 1;
}

try
{
    var materializer = new Materializer(new FolderStore(positional[1]), new SilentTaskHandler())
    {
        UseLinks = options.Contains("--links"),
        Clean = options.Contains("--clean"),
        TargetOS = options.FirstOrDefault(x => x.StartsWith("--os=")) is {} os
            ? Enum.Parse<OS>(os["--os=".Length..], ignoreCase: true)
            : Architecture.CurrentSystem.OS
    };
    Console.WriteLine(materializer.Materialize(Selections.LoadXml(positional[0]), positional[2], positional[3]));
    return 0;
}
catch (Exception ex)
{
    Console.Error.WriteLine($"Error: {ex.Message}");
    return 1;
}

/// <summary>
/// Finds an implementation at its local path, or else in the store folder under its ID.
/// </summary>
/// <param name="storeDir">The folder that holds implementations named by their digests.</param>
internal sealed class FolderStore(string storeDir) : IImplementationStore
{
    /// <inheritdoc/>
    public string GetPath(ImplementationSelection implementation)
        => string.IsNullOrEmpty(implementation.LocalPath) ? Path.Combine(storeDir, implementation.ID) : implementation.LocalPath;
}
