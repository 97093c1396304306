/*
 * Browses a folder tree of .log files under ConfigDefine.InstructLogPath. Paths holds the
 * subfolder names from the root down to the current folder, and GetItemList rebuilds ItemList by
 * combining the root with each of them. Clicking a folder appends its name. GoBack removes the
 * last name, or leaves the window once at the root. Clicking a file opens its contents in a modal
 * window.
 */
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.Common;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace IXVOTRA.UI.ViewModels
{
    public class InstructLogViewModel : WindowViewModelBase
    {
        private string _RootPath = string.Empty;

        private ObservableCollection<string> _Paths = new();
        public ObservableCollection<string> Paths
        {
            get { return _Paths; }
            private set { SetProperty(ref _Paths, value); }
        }

        private ObservableCollection<ConfigFileInfo> _ItemList;
        public ObservableCollection<ConfigFileInfo> ItemList
        {
            get { return _ItemList; }
            set { SetProperty(ref _ItemList, value); }
        }

        public IRelayCommand ItemClickCommand { get; private set; }

        public InstructLogViewModel()
        {
            ItemClickCommand = new RelayCommand<ConfigFileInfo>(ItemClick);
            _RootPath = ConfigDefine.InstructLogPath;

            GetItemList();
        }

        /// <summary>
        /// At the root Paths is empty, so navigation falls through to the base class. Otherwise one
        /// level is popped and the list is reloaded.
        /// </summary>
        public override void GoBack()
        {
            if (Paths.Count == 0)
            {
                base.GoBack();
            }
            else
            {
                Paths.RemoveAt(Paths.Count - 1);
                GetItemList();
            }
        }

        private void ItemClick(ConfigFileInfo configFileInfo)
        {
            if (configFileInfo.Type == ConfigFileType.Folder)
            {
                Paths.Add(configFileInfo.Name);

                GetItemList();
            }
            else
            {
                string path = _RootPath;

                foreach (var item in Paths)
                {
                    path = System.IO.Path.Combine(path, item);
                }

                // File entries store names without the extension, so it is added back here.
                // Example: root R, Paths [A, B] and item x give R\A\B\x.log.
                path = System.IO.Path.Combine(path, configFileInfo.Name + ".log");

                InstructLogContentWindow w = new(path);
                w.ShowDialog();
            }
        }

        private void GetItemList()
        {
            //获得根路径
            string path = _RootPath;
            //添加文件夹
            foreach (var item in Paths)
            {
                path = System.IO.Path.Combine(path, item);
            }

            List<ConfigFileInfo> itemList = LoadDirectory(path);

            // A new collection is assigned so the property setter notifies the view of the whole
            // list.
            ItemList = new ObservableCollection<ConfigFileInfo>(itemList);
        }

        /// <summary>
        /// Returns folders first, then .log files with the extension stripped. A missing directory
        /// gives an empty list instead of an exception.
        /// </summary>
        private List<ConfigFileInfo> LoadDirectory(string path)
        {
            List<ConfigFileInfo> dataList = new List<ConfigFileInfo>();
            if (!Directory.Exists(path))
                return dataList;

            DirectoryInfo root = new DirectoryInfo(path);

            //添加文件夹
            DirectoryInfo[] directoryInfos = root.GetDirectories();
            foreach (DirectoryInfo item in directoryInfos)
            {
                dataList.Add(new ConfigFileInfo(item.Name, ConfigFileType.Folder));
            }

            //添加文件
            FileInfo[] files = root.GetFiles($"*.log");
            foreach (FileInfo file in files)
            {
                dataList.Add(new ConfigFileInfo(Path.GetFileNameWithoutExtension(file.Name), ConfigFileType.File));
            }

            return dataList;
        }
    }
}
