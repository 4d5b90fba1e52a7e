// Stands in for NanoByte.Common (not served here): writes each message with its level to standard error.
namespace NanoByte.Common;

/// <summary>
/// Writes log messages to standard error.
/// </summary>
public static class Log
{
    /// <summary>Logs a warning.</summary>
    public static void Warn(string message) => Write("Warn", message);

    /// <summary>Logs an informational message.</summary>
    public static void Info(string message) => Write("Info", message);

    /// <summary>Logs a debug message.</summary>
    public static void Debug(string message) => Write("Debug", message);

    private static void Write(string level, string message) => Console.Error.WriteLine($"{level}: {message}");
}
