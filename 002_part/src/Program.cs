/*
 * Starts EXTool2 in a separate process and exits, forwarding the launcher's own command-line
 * arguments. It tries three places in order: an executable under lib, an executable beside the
 * launcher, then a library run through dotnet. The first hit starts and returns. If none exists,
 * an error box shows the base directory. Arguments are rebuilt into one string by FormatArguments
 * before any attempt.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;

internal static class Program
{
    [STAThread]
    private static void Main(string[] args)
    {
        try
        {
            // 1. Xác định thư mục tối thượng (Root)
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;

            // 2. Chuyển đổi các tham số dòng lệnh thành chuỗi an toàn
            string argumentsString = FormatArguments(args);

            // 3. Ưu tiên bản phát hành:
            // Tìm tệp thực thi phẳng EXTool2.exe trong thư mục lib
            string releaseLibPath = Path.Combine(baseDir, "lib", "EXTool2.exe");
            // The lib copy wins even when a copy exists beside the launcher.
            if (File.Exists(releaseLibPath))
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = releaseLibPath;
                startInfo.WorkingDirectory = Path.Combine(baseDir, "lib");
                // With shell execute the launcher neither waits for nor captures the child, so
                // Main ends right after the start.
                startInfo.UseShellExecute = true;
                
                // FormatArguments returns an empty string when nothing remains, so Arguments is
                // left unset.
                if (!string.IsNullOrEmpty(argumentsString))
                    startInfo.Arguments = argumentsString;

                Process.Start(startInfo);
                return;
            }

            // 4. Tìm tệp thực thi phẳng EXTool2.exe trong chính thư mục gốc (Dự phòng)
            string directExePath = Path.Combine(baseDir, "EXTool2.exe");
            // The path check stops a launcher that is itself named EXTool2.exe from starting
            // itself in an endless loop. The comparison ignores case.
            if (File.Exists(directExePath) && !string.Equals(directExePath, Application.ExecutablePath, StringComparison.OrdinalIgnoreCase))
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = directExePath;
                startInfo.WorkingDirectory = baseDir;
                startInfo.UseShellExecute = true;
                
                if (!string.IsNullOrEmpty(argumentsString))
                    startInfo.Arguments = argumentsString;

                Process.Start(startInfo);
                return;
            }

            // 5. Dành cho lập trình viên: Tìm tệp EXTool2.dll
            string dllPath = Path.Combine(baseDir, "lib", "EXTool2.dll");
            // Each check runs only if the previous candidate is missing. The search order is lib,
            // base directory, Debug build output, then Release build output.
            if (!File.Exists(dllPath))
            {
                dllPath = Path.Combine(baseDir, "EXTool2.dll");
            }
            if (!File.Exists(dllPath))
            {
                dllPath = Path.Combine(baseDir, "bin", "Debug", "net8.0-windows", "EXTool2.dll");
            }
            if (!File.Exists(dllPath))
            {
                dllPath = Path.Combine(baseDir, "bin", "Release", "net8.0-windows", "EXTool2.dll");
            }

            // The last assignment leaves the Release path even when that file is missing, so this
            // check is still needed.
            if (File.Exists(dllPath))
            {
                string dotnetExePath = @"C:\Program Files\dotnet\dotnet.exe";
                if (!File.Exists(dotnetExePath))
                {
                    // A bare name lets the shell resolve dotnet through PATH.
                    dotnetExePath = "dotnet";
                }

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = dotnetExePath;
                // The library path is quoted so spaces in the base directory keep it as one
                // argument.
                startInfo.Arguments = "\"" + dllPath + "\"";
                startInfo.WorkingDirectory = Path.GetDirectoryName(dllPath);
                startInfo.UseShellExecute = true;

                if (!string.IsNullOrEmpty(argumentsString))
                    startInfo.Arguments += " " + argumentsString;

                Process.Start(startInfo);
                return;
            }

            // 6. Trường hợp lỗi không tìm thấy gì cả
            MessageBox.Show(
                "Không tìm thấy tệp EXTool2.exe hoặc EXTool2.dll tại:\n" + baseDir + "\n\n" +
                "Vui lòng kiểm tra lại cấu trúc thư mục cài đặt hoặc chạy Build-And-Run.bat!",
                "EXTool2 Launcher",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error
            );
        }
        catch (Exception ex)
        {
            // Catches failures such as Process.Start not finding dotnet.
            MessageBox.Show(
                "Lỗi khởi chạy EXTool2: " + ex.Message,
                "EXTool2 Launcher",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error
            );
        }
    }

    /// <summary>
    /// For example, ["my file.txt", "", "-v"] becomes "\"my file.txt\" -v". Empty items are
    /// dropped, and items already starting with a quote are kept as they are.
    /// </summary>
    private static string FormatArguments(string[] args)
    {
        // Returning an empty string rather than null lets callers test it with IsNullOrEmpty.
        if (args == null || args.Length == 0)
            return "";

        List<string> formattedArgs = new List<string>();
        foreach (string arg in args)
        {
            if (string.IsNullOrEmpty(arg))
                continue;
                
            // Nếu chuỗi chứa khoảng trắng, bao quanh bằng dấu ngoặc kép
            if (arg.Contains(" ") && !arg.StartsWith("\""))
            {
                formattedArgs.Add("\"" + arg + "\"");
            }
            else
            {
                formattedArgs.Add(arg);
            }
        }
        return string.Join(" ", formattedArgs.ToArray());
    }
}
