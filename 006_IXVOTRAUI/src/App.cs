using System.Windows;

namespace IXVOTRA.UI
{
    /// <summary>
    /// The UI's WPF application object; AppInitializer creates it. Nothing runs its message loop:
    /// every window is shown with ShowDialog from Program.Main.
    /// </summary>
    public class App : Application
    {
    }
}
