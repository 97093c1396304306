namespace IXVOTRA.Tools.Transmission
{
    /// <summary>
    ///  What the WinForms source generator makes on .NET 6+ (net48 has no generator; no high-DPI mode there).
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
