namespace Obdalio.OS.Native
{
    /// <summary>Restarts the machine.</summary>
    public static class ExitWindows
    {
        /// <summary>force: close programs without letting them ask to save (Windows).</summary>
        public static bool Reboot(bool force = true)
        {
            return Shell.IsWindows
                ? Shell.Run("shutdown", force ? "/r /f /t 0" : "/r /t 0")
                : Shell.Run("shutdown", "-r now");
        }
    }
}
