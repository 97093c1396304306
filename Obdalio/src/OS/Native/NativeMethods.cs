using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Obdalio.OS.Native
{
    public static class NativeMethods
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr processId);

        [DllImport("user32.dll")]
        private static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool attach);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int cmdShow);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        private const int SW_SHOW = 5;

        /// <summary>
        /// True when a process runs the program (name with or without ".exe"); a program Mono runs
        /// is found by its command line.
        /// </summary>
        public static bool IsProcessRunning(string processName)
        {
            string name = Path.GetFileNameWithoutExtension(processName);
            if (Process.GetProcessesByName(name).Length > 0) return true;
            if (Shell.IsWindows || !Directory.Exists("/proc")) return false;
            foreach (var dir in Directory.GetDirectories("/proc"))
            {
                string[] args = Shell.ReadText(Path.Combine(dir, "cmdline")).Split('\0');
                if (args.Take(2).Any(a => string.Equals(Path.GetFileName(a), name + ".exe", StringComparison.OrdinalIgnoreCase)))
                    return true;
            }
            return false;
        }

        /// <summary>Brings the window to the front even when another program's window has the focus.</summary>
        public static void ForceForegroundWindow(IntPtr hWnd)
        {
            uint foregroundThread = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
            uint thisThread = GetCurrentThreadId();
            if (foregroundThread != thisThread)
            {
                AttachThreadInput(foregroundThread, thisThread, true);
                SetForegroundWindow(hWnd);
                ShowWindow(hWnd, SW_SHOW);
                AttachThreadInput(foregroundThread, thisThread, false);
            }
            else
            {
                SetForegroundWindow(hWnd);
                ShowWindow(hWnd, SW_SHOW);
            }
        }
    }
}
