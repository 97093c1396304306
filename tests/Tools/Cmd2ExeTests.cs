/*
 * Checks that CMD2EXE.exe, run under mono, runs Uninstall.bat from the Program Files folder that
 * matches the machine's bitness, with a temporary folder serving as the drive.
 */
using System.Diagnostics;
using Xunit;

namespace IXVOTRA.Tests.Tools
{
    public class Cmd2ExeTests
    {
        [Fact]
        public void RunsTheUninstallScriptOfThisMachinesBitness()
        {
            var root = Path.Combine(Path.GetTempPath(), "cmd2exe-" + Guid.NewGuid().ToString("N"));
            var folder = Environment.Is64BitOperatingSystem ? "Program Files (x86)" : "Program Files";
            var scriptDir = Path.Combine(root, "C", folder, "ELSARO", "Hi-Safe", "elsaroFramework");
            Directory.CreateDirectory(scriptDir);
            var marker = Path.Combine(root, "ran");
            File.WriteAllText(Path.Combine(scriptDir, "Uninstall.bat"), "echo done > \"" + marker + "\"\n");

            var info = new ProcessStartInfo("mono", "CMD2EXE.exe") { UseShellExecute = false, WorkingDirectory = TestPaths.BinDir };
            // The stub cmd folder goes first on PATH, which is colon-separated as on Unix, and
            // CMD_DRIVE_ROOT points at the temporary root.
            info.EnvironmentVariables["PATH"] = Path.Combine(TestPaths.RepoRoot, "stubs", "cmd") + ":" + Environment.GetEnvironmentVariable("PATH");
            info.EnvironmentVariables["CMD_DRIVE_ROOT"] = root;
            using (var p = Process.Start(info))
            {
                Assert.True(p.WaitForExit(30000));
                Assert.Equal(0, p.ExitCode);
            }
            // The marker exists only if the script ran, because the root folder is new for each
            // run.
            Assert.True(File.Exists(marker));
        }
    }
}
