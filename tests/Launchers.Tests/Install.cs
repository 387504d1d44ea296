/*
 * Runs each test in its own temporary folder laid out like an install. A test first uses Put to
 * copy built programs into the folder, then Start to run a launcher under mono, then checks the
 * result. Started and ShowsWindow poll until the StandIn program has written started.txt or a
 * window appears, and fail the test after 30 seconds. Dispose kills a launcher that is still
 * running and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// A new folder laid out like an install, a launcher started in it under mono, and what the
// stand-in from stubs/EXTool2 wrote when the launcher started it.
public sealed class Install : IDisposable
{
    // The tests' own output folder is tests/Launchers.Tests/bin/<configuration>/net10.0.
    private static readonly DirectoryInfo Output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
    /// <summary>
    /// Five levels up from tests/Launchers.Tests/bin/&lt;configuration&gt;/net10.0 is the
    /// repository root.
    /// </summary>
    private static readonly string Root = Output.Parent.Parent.Parent.Parent.Parent.FullName;
    public static readonly string Uninstaller = Built("001_part", "net48", "Uninstaller.exe");
    public static readonly string Launcher = Built("002_part", "net48", "EXTool2.exe");
    public static readonly string StandIn = Built("stubs/EXTool2", "net48", "EXTool2.exe");
    public static readonly string StandInDll = Built("stubs/EXTool2", "net10.0", "EXTool2.dll");

    public readonly string Dir = Directory.CreateTempSubdirectory("install").FullName;
    private Process launcher;

    /// <summary>
    /// Uses the tests' own configuration name, so a Debug run gives
    /// &lt;root&gt;/001_part/bin/Debug/net48/Uninstaller.exe for the Uninstaller.
    /// </summary>
    private static string Built(string project, string framework, string file) =>
        Path.Combine(Root, project, "bin", Output.Parent.Name, framework, file);

    public string Put(string built, string at)
    {
        string path = Path.Combine(Dir, at);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // Copy does not overwrite, so each path can be Put only once per Install.
        File.Copy(built, path);
        // dotnet needs the runtimeconfig.json beside a framework-dependent dll to run it.
        if (built == StandInDll)
            File.Copy(Path.ChangeExtension(built, ".runtimeconfig.json"), Path.ChangeExtension(path, ".runtimeconfig.json"));
        return path;
    }

    public void Start(string launcherAt, params string[] args)
    {
        // Each argument goes into ArgumentList separately, so values such as "a b" or "" reach the
        // launcher as single arguments.
        var start = new ProcessStartInfo("mono") { ArgumentList = { Path.Combine(Dir, launcherAt) } };
        foreach (string arg in args)
            start.ArgumentList.Add(arg);
        launcher = Process.Start(start);
    }

    // The stand-in's started.txt in the folder `at`: its own path, then its arguments.
    public string[] Started(string at)
    {
        string file = Path.Combine(Dir, at, "started.txt");
        string[] lines = Array.Empty<string>();
        // The file can exist before its lines are written, so the wait lasts until it also has at
        // least one line.
        Until(() => File.Exists(file) && (lines = File.ReadAllLines(file)).Length > 0);
        return lines;
    }

    public string[] AllStarted() => Directory.GetFiles(Dir, "started.txt", SearchOption.AllDirectories);

    public void ShowsWindow(string title) => Until(() =>
    {
        // xdotool search exits with 0 only when it finds a window whose name matches the title.
        var search = Process.Start(new ProcessStartInfo("xdotool", new[] { "search", "--name", title }) { RedirectStandardOutput = true });
        search.WaitForExit();
        return search.ExitCode == 0;
    });

    private static void Until(Func<bool> done)
    {
        var watch = Stopwatch.StartNew();
        while (!done())
        {
            // Checks every 100 ms and fails the test once 30 seconds have passed.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
            Thread.Sleep(100);
        }
    }

    public void Dispose()
    {
        // Kills the whole process tree, including any program the launcher started, before its
        // folder is deleted.
        if (launcher is { HasExited: false })
            launcher.Kill(true);
        Directory.Delete(Dir, true);
    }
}
