using System.IO;
using Microsoft.Scripting.Hosting;
using Obdalio.Log;

namespace IXVOTRA.Scripts.Python
{
    /// <summary>
    /// Runs one IronPython script file into its own scope and runs it again whenever the file
    /// changes. A relative path is taken from the program folder; Scope is null while the file is
    /// missing or fails to run.
    /// </summary>
    public class PythonEngine : IDisposable
    {
        private readonly ScriptEngine _Engine = IronPython.Hosting.Python.CreateEngine();
        private readonly string _ScriptPath;
        private readonly FileSystemWatcher? _Watcher;
        // Shared by every engine: each reload re-registers through SCPICommonCommand's one static
        // entity, so two reloads must not overlap.
        private static readonly object _ReloadLock = new object();

        public ScriptScope? Scope { get; private set; }

        public event Action<PythonEngine>? OnScriptChangedBeforeReload;
        public event Action<PythonEngine>? OnScriptChangedAfterReload;

        public PythonEngine(string scriptPath)
        {
            _ScriptPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, scriptPath.Replace('\\', Path.DirectorySeparatorChar));
            Scope = Load();
            string dir = Path.GetDirectoryName(_ScriptPath);
            if (Directory.Exists(dir))
            {
                _Watcher = new FileSystemWatcher(dir, Path.GetFileName(_ScriptPath));
                _Watcher.Changed += (s, e) => Reload();
                _Watcher.Created += (s, e) => Reload();
                _Watcher.EnableRaisingEvents = true;
            }
        }

        private ScriptScope? Load()
        {
            if (!File.Exists(_ScriptPath))
                return null;
            try
            {
                ScriptScope scope = _Engine.CreateScope();
                _Engine.ExecuteFile(_ScriptPath, scope);
                return scope;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return null;
            }
        }

        private void Reload()
        {
            lock (_ReloadLock)
            {
                OnScriptChangedBeforeReload?.Invoke(this);
                Scope = Load();
                OnScriptChangedAfterReload?.Invoke(this);
            }
        }

        public void Dispose()
        {
            _Watcher?.Dispose();
            Scope = null;
            _Engine.Runtime.Shutdown();
        }
    }
}
