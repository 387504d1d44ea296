// Stand-in for the programs the launchers start (EXTool2's main program and the uninstaller
// unins000.exe), which are not part of this project. It writes started.txt into its working
// folder: its own path, then each argument it got, one a line, and exits.
using System;
using System.IO;

internal static class StandIn
{
    private static void Main(string[] args)
    {
        string[] lines = new string[args.Length + 1];
        lines[0] = Environment.GetCommandLineArgs()[0];
        args.CopyTo(lines, 1);
        File.WriteAllLines("started.txt", lines);
    }
}
