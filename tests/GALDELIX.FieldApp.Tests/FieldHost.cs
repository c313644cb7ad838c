using System.Diagnostics;

namespace GALDELIX.FieldApp.Tests;

/// <summary>
/// A user of the field app: a home folder of its own, where each run of stubs/MauiHost keeps the
/// databases (Documents/DataBase) and the preferences.
/// </summary>
public sealed class FieldHost : IDisposable
{
#if DEBUG
    const string Configuration = "Debug";
#else
    const string Configuration = "Release";
#endif

    public string Home { get; } = Directory.CreateTempSubdirectory("galdelix-").FullName;

    public string DataBase => Path.Combine(Home, "Documents", "DataBase");

    public static string Root
    {
        get
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "GALDELIX.slnx")))
                dir = Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(dir));
            return dir;
        }
    }

    /// <summary>Starts the app, types the commands, quits, and returns what it printed.</summary>
    public string Run(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(Root, "stubs", "MauiHost", "bin", Configuration, "net10.0", "MauiHost.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.Environment["HOME"] = Home;
        start.Environment["LC_ALL"] = "C.UTF-8";
        foreach (var xdg in new[] { "XDG_DATA_HOME", "XDG_CONFIG_HOME", "XDG_CACHE_HOME", "XDG_DOCUMENTS_DIR" })
            start.Environment.Remove(xdg);
        using var host = Process.Start(start);
        var output = host.StandardOutput.ReadToEndAsync();
        var errors = host.StandardError.ReadToEndAsync();
        foreach (var command in commands.Append("quit"))
            host.StandardInput.WriteLine(command);
        host.StandardInput.Close();
        Assert.True(host.WaitForExit(120_000), "the host did not quit");
        return output.Result + errors.Result;
    }

    public void Dispose() => Directory.Delete(Home, true);
}
