/*
 * Offers a fixed menu of maintenance actions and runs the one chosen. InitItemList pairs each tag
 * with a localized display name, and ItemSelected switches on the tag. A tag must therefore be
 * spelled the same in both places to have any effect, and an unknown tag does nothing. The actions
 * open modal windows, start the screen check, or, after the user confirms, end the application's
 * processes so the user returns to the system desktop.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Configuration;
using IXVOTRA.UI.Views;
using Framework;
using IXVOTRA.NngClient;
using IXVOTRA.Common.Enum;
using Obdalio.OS;
using IXVOTRA.DataCenter;

namespace IXVOTRA.UI.ViewModels
{
    public class MaintenanceMoreViewModel : WindowViewModelBase
    {
        public ICommand ItemSelectedCommand { get; private set; }
        /// <summary>
        /// Tag is the fixed key that ItemSelected switches on. Name is the localized text shown for
        /// it.
        /// </summary>
        public class ItemInfo : ObservableObject
        {
            private string _Tag = string.Empty;
            public string Tag
            {
                get { return _Tag; }
                set { SetProperty(ref _Tag, value); }
            }

            private string _Name = string.Empty;
            public string Name
            {
                get { return _Name; }
                set { SetProperty(ref _Name, value); }
            }
        }

        private NngCalibrationRole _Role;

        private List<ItemInfo> _ItemList;
        public List<ItemInfo> ItemList
        {
            get { return _ItemList; }
            set { SetProperty(ref _ItemList, value); }
        }

        public MaintenanceMoreViewModel(NngCalibrationRole role)
        {
            ItemSelectedCommand = new RelayCommand<ItemInfo>(ItemSelected);

            _Role = role;

            InitItemList();
        }

        private void InitItemList()
        {
            LanguageResource languageResource = LanguageHelper.LanguageResource;

            ItemList = new List<ItemInfo>();
            ItemList.Add(new ItemInfo { Tag = "ScreenTest", Name = languageResource["LAN_ScreenTest"] });
            ItemList.Add(new ItemInfo { Tag = "ProgramLog_UI", Name = languageResource["LAN_ProgramLog_UI"] });
            ItemList.Add(new ItemInfo { Tag = "ProgramLog_BLL", Name = languageResource["LAN_ProgramLog_BLL"] });
            ItemList.Add(new ItemInfo { Tag = "ProgramLog_Remote", Name = languageResource["LAN_ProgramLog_Remote"] });
            ItemList.Add(new ItemInfo { Tag = "IconPreview", Name = languageResource["LAN_IconPreview"] });
            ItemList.Add(new ItemInfo { Tag = "ReturnToTheSystemDesktop", Name = languageResource["LAN_ReturnToTheSystemDesktop"] });
        }

        private void ItemSelected(ItemInfo info)
        {
            switch (info.Tag)
            {
                case "ScreenTest":
                    ScreenCheckAPI.StartUpScreenCheck();
                    break;
                // The three log entries share one window. The window's _ViewModel is cast to
                // DebugLogViewModel, and the display name becomes its title and the tag its log
                // type, both set before ShowDialog.
                case "ProgramLog_UI":
                case "ProgramLog_BLL":
                case "ProgramLog_Remote":
                    DebugLogWindow debugLogWindow = new();
                    (debugLogWindow._ViewModel as ViewModels.DebugLogViewModel).Title = info.Name;
                    (debugLogWindow._ViewModel as ViewModels.DebugLogViewModel).SetProgramLogType(info.Tag);
                    debugLogWindow.ShowDialog();
                    break;
                case "IconPreview":
                    IconPreviewWindow iconPreviewWindow = new();
                    iconPreviewWindow.ShowDialog();
                    break;
                case "ReturnToTheSystemDesktop":
                    LanguageResource language = LanguageHelper.LanguageResource;
                    // A false result cancels before any process is touched.
                    QuestionDialog questionDialog = new QuestionDialog(language["LAN_ExitToDesktop"].ToString(), language["LAN_ExitToDesktopTip"].ToString(), "", "");
                    if (!(bool)questionDialog.ShowDialog())
                        return;

                    // Matching is a case-insensitive substring test, so any other process whose name
                    // contains "IXVOTRA.UI" is ended; this one is ended by its exit watcher.
                    KillProcess("IXVOTRA.UI");

                    // The exit watcher started in Program sees this notification and exits the
                    // current process.
                    ApplicationExitWatcher.NotifyAppExit("IXVOTRA.UI");
                    break;
            }
        }

        /// <summary>
        /// Ends every running process other than the current one whose name contains the given
        /// text; a failure on one process is logged and the rest are still tried.
        /// </summary>
        private void KillProcess(string strProcessesByName)
        {
            // Both names are upper-cased so the test ignores case, and the current process is
            // skipped by Id. Example: the text "IXVOTRA.UI" also matches a process named
            // "ixvotra.ui.helper".
            Process[] localAll = Process.GetProcesses();
            int currentId = Process.GetCurrentProcess().Id;
            foreach (Process item in localAll)
            {
                if (item.Id != currentId && item.ProcessName.ToUpper().Contains(strProcessesByName.ToUpper()))
                {
                    try
                    {
                        item.Kill();
                        // WaitForExit blocks until the killed process has ended. Processes are
                        // therefore ended one at a time, and KillProcess returns only after each
                        // match has gone or failed.
                        item.WaitForExit();//捕获杀进程异常。
                    }
                    catch (Exception ex)
                    {
                        ProgramLogHelper.Error(ex, "UI");
                    }
                }
            }
        }

        /// <summary>
        /// Closes the window directly with a true close result, instead of the base navigation.
        /// </summary>
        public override void GoBack()
        {
            RaiseCloseRequest(true);
        }
    }
}
