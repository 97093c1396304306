/*
 * Shows the text of one log file and keeps it current. The constructor reads the file once and
 * sets up a FileSystemWatcher on the file's directory, filtered to its name. The watcher rereads
 * the file when it is changed, created or deleted, and the Refresh command rereads it on demand.
 */
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.Common;
using IXVOTRA.UI.MasterStyle;
using System.IO;

namespace IXVOTRA.UI.ViewModels
{
    internal class InstructLogContentViewModel : WindowViewModelBase
    {
        private string _FileName = string.Empty;

        /// <summary>
        /// Held in a field so the watcher stays referenced for as long as the view model lives.
        /// </summary>
        private FileSystemWatcher _Watcher;

        private string _LogContent = string.Empty;
        public string LogContent
        {
            get { return _LogContent; }
            set { SetProperty(ref _LogContent, value); }
        }
        public IRelayCommand RefreshCommand { get; private set; }
        public InstructLogContentViewModel(string fileName)
        {
            RefreshCommand = new RelayCommand(Refresh);
            _FileName = fileName;
            LoadFile();
        }
        private void LoadFile()
        {

            LogContent = CommonMethod.GetStringByFileName(_FileName);
            var watch = new FileSystemWatcher(Path.GetDirectoryName(_FileName), Path.GetFileName(_FileName));
            _Watcher = watch;
            watch.NotifyFilter = NotifyFilters.LastAccess | NotifyFilters.LastWrite | NotifyFilters.Size

                                   | NotifyFilters.FileName | NotifyFilters.DirectoryName;
            watch.Changed += OnChanged;
            watch.Created += OnChanged;
            watch.Deleted += OnChanged;
            watch.EnableRaisingEvents = true;
        }
        /// <summary>
        /// Watcher events arrive on a thread-pool thread, so LogContent is set from there. A delete
        /// event finds no file and leaves the last text shown.
        /// </summary>
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            if (!File.Exists(_FileName))
                return;
            LogContent = CommonMethod.GetStringByFileName(_FileName);
        }
        private void Refresh()
        {
            if (!File.Exists(_FileName))
                return;
            LogContent = CommonMethod.GetStringByFileName(_FileName);
        }
    }
}
