/*
 * Launches an uninstaller executable stored next to this program, preferring the copy in a lib
 * subfolder over one in the base directory, and passes its own command-line arguments through. If
 * neither copy exists, or starting it throws, an error dialog is shown instead; the started
 * process is not waited on.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

internal static class UninstallerProgram
{
    [STAThread]
    private static void Main(string[] args)
    {
        try
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            
            // Ưu tiên lib/unins000.exe
            string inner = Path.Combine(baseDir, "lib", "unins000.exe");
            
            // When the lib copy is absent, the base-directory path replaces it, so the error
            // dialog reports that second path.
            if (!File.Exists(inner))
            {
                // Fallback: gốc
                inner = Path.Combine(baseDir, "unins000.exe");
            }

            if (File.Exists(inner))
            {
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = inner;
                psi.WorkingDirectory = Path.GetDirectoryName(inner);
                psi.UseShellExecute = true;

                // Chuyển tiếp các tham số (nếu có)
                if (args != null && args.Length > 0)
                {
                    // Only arguments containing a space get quoted, so my file becomes "my file"
                    // while /SILENT stays bare.
                    psi.Arguments = string.Join(" ", Array.ConvertAll(args, a => a.Contains(" ") ? "\"" + a + "\"" : a));
                }

                Process.Start(psi);
            }
            else
            {
                MessageBox.Show("Không tìm thấy tệp gỡ cài đặt tại:\n" + inner,
                    "EXTool2 Uninstaller", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show("Lỗi khởi chạy Uninstaller: " + ex.Message,
                "EXTool2", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
