/*
 * Checks that the Uninstaller starts unins000.exe from lib first, then from the install root,
 * passing on its arguments, and that it shows a message when neither copy exists.
 */
using Xunit;

public class UninstallerTests
{
    [Fact]
    public void StartsTheLibCopyBeforeTheRootOneWithTheArguments()
    {
        using var install = new Install();
        install.Put(Install.Uninstaller, "Uninstaller.exe");
        string lib = install.Put(Install.StandIn, "lib/unins000.exe");
        install.Put(Install.StandIn, "unins000.exe");
        install.Start("Uninstaller.exe", "/SILENT", "a b");
        Assert.Equal(new[] { lib, "/SILENT", "a b" }, install.Started("lib"));
        // The root copy was also present, so a single started.txt proves that only the lib copy
        // ran.
        Assert.Single(install.AllStarted());
    }

    [Fact]
    public void FallsBackToTheRootCopy()
    {
        using var install = new Install();
        install.Put(Install.Uninstaller, "Uninstaller.exe");
        string root = install.Put(Install.StandIn, "unins000.exe");
        install.Start("Uninstaller.exe");
        // Started with no arguments, the program writes only its own path.
        Assert.Equal(new[] { root }, install.Started(""));
    }

    [Fact]
    public void ShowsAMessageWhenNothingIsFound()
    {
        using var install = new Install();
        install.Put(Install.Uninstaller, "Uninstaller.exe");
        install.Start("Uninstaller.exe");
        install.ShowsWindow("EXTool2 Uninstaller");
        Assert.Empty(install.AllStarted());
    }
}
