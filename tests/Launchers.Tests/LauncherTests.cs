/*
 * Checks which program the EXTool2 launcher starts, from the layouts each test builds, and which
 * arguments that program receives, read back from the started.txt it writes.
 */
using Xunit;

public class LauncherTests
{
    [Fact]
    public void StartsTheLibProgramWithQuotedArgumentsAndNoEmptyOnes()
    {
        using var install = new Install();
        install.Put(Install.Launcher, "EXTool2.exe");
        string lib = install.Put(Install.StandIn, "lib/EXTool2.exe");
        // The empty argument must be dropped, and "a b" must arrive as one argument.
        install.Start("EXTool2.exe", "a b", "", "c");
        Assert.Equal(new[] { lib, "a b", "c" }, install.Started("lib"));
    }

    [Fact]
    public void FallsBackToTheProgramBesideIt()
    {
        using var install = new Install();
        // The launcher is renamed so that the EXTool2.exe beside it is a different program from
        // itself.
        install.Put(Install.Launcher, "Launcher.exe");
        string root = install.Put(Install.StandIn, "EXTool2.exe");
        install.Start("Launcher.exe", "x");
        Assert.Equal(new[] { root, "x" }, install.Started(""));
    }

    [Fact]
    public void SkipsItselfAndRunsTheDebugBuildThroughDotnet()
    {
        using var install = new Install();
        // The launcher shares the name of the program it searches for, so it has to pass over its
        // own file.
        install.Put(Install.Launcher, "EXTool2.exe");
        string debug = install.Put(Install.StandInDll, "bin/Debug/net8.0-windows/EXTool2.dll");
        install.Put(Install.StandInDll, "bin/Release/net8.0-windows/EXTool2.dll");
        install.Start("EXTool2.exe", "x");
        Assert.Equal(new[] { debug, "x" }, install.Started("bin/Debug/net8.0-windows"));
        // Only one started.txt shows that the Release copy was not started as well.
        Assert.Single(install.AllStarted());
    }

    [Fact]
    public void ShowsAMessageWhenNothingIsFound()
    {
        using var install = new Install();
        install.Put(Install.Launcher, "EXTool2.exe");
        install.Start("EXTool2.exe");
        // With no program placed, the launcher must show its message window and start nothing.
        install.ShowsWindow("EXTool2 Launcher");
        Assert.Empty(install.AllStarted());
    }
}
