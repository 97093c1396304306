namespace Obdalio.OS
{
    /// <summary>
    /// Exit signal between the product's processes: NotifyAppExit(name) asks the process watching
    /// that name to exit, and its watcher runs the exit action once. The signal is the file
    /// "&lt;name&gt;.exit" in the temp folder (a named event would not cross processes under Mono).
    /// </summary>
    public class ApplicationExitWatcher
    {
        private readonly string _SignalPath;

        public ApplicationExitWatcher(string appName)
        {
            _SignalPath = SignalPath(appName);
        }

        public void Start(Action onExit)
        {
            // A signal left from an earlier run is not meant for this one.
            File.Delete(_SignalPath);
            new Thread(() =>
            {
                while (!File.Exists(_SignalPath))
                    Thread.Sleep(200);
                File.Delete(_SignalPath);
                onExit();
            })
            { IsBackground = true, Name = "ApplicationExitWatcher" }.Start();
        }

        public static void NotifyAppExit(string appName)
        {
            File.WriteAllText(SignalPath(appName), string.Empty);
        }

        private static string SignalPath(string appName) => Path.Combine(Path.GetTempPath(), appName + ".exit");
    }
}
