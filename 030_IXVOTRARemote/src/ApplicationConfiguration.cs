namespace IXVOTRA.Remote
{
    /// <summary>
    /// What the WinForms source generator makes on .NET 6+, written out for net48: the
    /// application-wide defaults set before any window is created.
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
