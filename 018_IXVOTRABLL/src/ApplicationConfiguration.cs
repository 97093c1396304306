using System.Windows.Forms;

namespace IXVOTRA.BLL
{
    internal static class ApplicationConfiguration
    {
        /// <summary>
        /// These calls must come before any window is created; Windows Forms rejects them
        /// afterwards. net48 has no high-DPI mode call.
        /// </summary>
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
