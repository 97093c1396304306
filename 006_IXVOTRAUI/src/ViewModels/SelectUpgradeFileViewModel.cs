/*
 * Lets the user pick a firmware upgrade package from attached removable drives and hand it to the
 * decompression window. The constructor starts FindUpgradeFile on a background task. That method
 * scans each drive's top folder, builds one row per package and sorts them newest first. It then
 * loads the rows into AllDatas and the visible page ShowDatas on the UI dispatcher. PagingConfig
 * holds the paging state, and the flip commands move it, wrapping at both ends. Controller samples
 * are copied into LiveData until the page is left or a package is opened, because the vent wait in
 * SelectUpgradePackage polls that copy.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Framework;
using MaterialDesignThemes.Wpf;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using Configuration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels
{
    public class SelectUpgradeFileViewModel : WindowViewModelBase
    {
        public const string _LanguagePackageMark = "LANG";
        public const string _FirmwarePackageMark = "FIRMWARE";
        const string _MBFormat = "{0}MB";
        const string _VersionFormat = "{0}.{1}.{2}.{3}";
        const string _PackageNameFormat = "{0}({1})";

        public SelectUpgradeFileViewModel()
        {
            SelectUpgradePackageCommand = new RelayCommand<SelectUpgradeFileListItem?>(SelectUpgradePackage);
            SlideFlipUpCommand = new RelayCommand(SlideFlipUp);
            SlideFlipDownCommand = new RelayCommand(SlideFlipDown);

            IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived += ReceiveLiveData;

            IsSearchingPackage = true;

            // The paging callback stores the chosen page and redraws it from AllDatas.
            PagingConfig = new PagingConfig(1,9,
                new Action<int>((pageIndex) =>
                {
                    PagingConfig.PageNumber = pageIndex;
                    RefreshShowDataList();
                })
                );

            // The drive scan runs off the UI thread; IsSearchingPackage stays true until it ends.
            Task.Run(() =>
            {
                FindUpgradeFile();
            });
        }


        /// <summary>
        /// A case-sensitive match for names ending in .mpcupdate, applied on top of the file-system
        /// search pattern.
        /// </summary>
        string _UpgradePackageNameFormat = @"(.*)(\.mpcupdate)$";
        /// <summary>
        /// Result of the latest scan, replaced as a whole each time FindUpgradeFile runs.
        /// </summary>
        List<SelectUpgradeFileListItem> _UpgradePackageList;
        bool _IsHavePackage;
        public bool IsHavePackage
        {
            get => _IsHavePackage;
            set
            {
                SetProperty(ref _IsHavePackage, value);
            }
        }

        bool _IsSearchingPackage;
        public bool IsSearchingPackage
        {
            get => _IsSearchingPackage;
            set
            {
                SetProperty(ref _IsSearchingPackage, value);
            }
        }

        ObservableCollection<SelectUpgradeFileListItem> _AllDatas;
        public ObservableCollection<SelectUpgradeFileListItem> AllDatas
        {
            get => _AllDatas;
            set
            {
                SetProperty(ref _AllDatas, value);
            }
        }

        ObservableCollection<SelectUpgradeFileListItem> _ShowDatas;
        public ObservableCollection<SelectUpgradeFileListItem> ShowDatas
        {
            get => _ShowDatas;
            set
            {
                SetProperty(ref _ShowDatas, value);
            }
        }

        PagingConfig _PagingConfig;
        public PagingConfig PagingConfig
        {
            get => _PagingConfig;
            set
            {
                SetProperty(ref _PagingConfig, value);
            }
        }

        public LiveData     LiveData
        {
            get => _LiveData;
            set
            {
                SetProperty(ref _LiveData, value);
            }
        }
        LiveData _LiveData = new LiveData();

        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            LiveData.ControlStatus = liveData.ControlStatus;
            LiveData.ControlExecutinngProgress = liveData.ControlExecutinngProgress;
        }

        void RefreshData(List<SelectUpgradeFileListItem> fileList)
        {
            AllDatas = new ObservableCollection<SelectUpgradeFileListItem>(fileList);
            // PageCount rounds up, so 20 packages at 9 per page give 3 pages. PageNumber is pulled
            // back when the new list has fewer pages than the current position.
            PagingConfig.PageCount = (int)Math.Ceiling((double)AllDatas.Count / (double)PagingConfig.ItemsCountPerPage);
            if (PagingConfig.PageNumber > PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
            }
            RefreshShowDataList();
        }

        /// <summary>
        /// Copies the current page's slice of AllDatas into a new ShowDatas. Page 3 at 9 per page
        /// covers indexes 18 to 26, so with 20 items it shows items 18 and 19. Does nothing until a
        /// scan has found packages.
        /// </summary>
        void RefreshShowDataList()
        {
            if (!IsHavePackage)
                return;

            List<SelectUpgradeFileListItem> showData = new List<SelectUpgradeFileListItem>();

            int start = (PagingConfig.PageNumber - 1) * PagingConfig.ItemsCountPerPage;
            int end = PagingConfig.PageNumber * PagingConfig.ItemsCountPerPage;

            for (int i = 0; i < AllDatas.Count; i++)
            {
                if (start <= i && i < end)
                {
                    showData.Add(AllDatas[i]);
                }
            }

            ShowDatas = new ObservableCollection<SelectUpgradeFileListItem>(showData);
        }

        public ICommand SelectUpgradePackageCommand { get; private set; }
        public ICommand SlideFlipUpCommand { get; private set; }
        public ICommand SlideFlipDownCommand { get; private set; }
        /// <summary>
        /// Page 1 wraps to the last page. With no packages PageCount is 0, so this sets PageNumber
        /// to 0, but the refresh returns early because IsHavePackage is false.
        /// </summary>
        void SlideFlipUp()
        {
            if (PagingConfig.PageNumber == 1)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
                RefreshShowDataList();
            }
            else if (PagingConfig.PageNumber > 1)
            {
                PagingConfig.PageNumber -= 1;
                RefreshShowDataList();
            }
        }

        /// <summary>
        /// The last page wraps to page 1. When PageCount is 0, page 1 matches neither branch, so
        /// nothing changes.
        /// </summary>
        void SlideFlipDown()
        {
            if (PagingConfig.PageNumber == PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = 1;
                RefreshShowDataList();
            }
            else if (PagingConfig.PageNumber < PagingConfig.PageCount)
            {
                PagingConfig.PageNumber += 1;
                RefreshShowDataList();
            }
        }

        /// <summary>
        /// Skips drive paths that come back empty. Each matching file gets its size, write time and
        /// full path, and its version text and names are built from the file name.
        /// </summary>
        public void FindUpgradeFile()
        {
            _UpgradePackageList = new List<SelectUpgradeFileListItem>();

            List<string> uDiskPaths = SystemAPI.GetUDisks();
            var uDiskPath = uDiskPaths.OrderBy(o => o);
            for (int j = 0; j < uDiskPaths.Count; j++)
            {
                if (!String.IsNullOrEmpty(uDiskPaths[j]))
                {
                    string[] fileNames = Directory.GetFiles(uDiskPaths[j], "*.mpcupdate",SearchOption.TopDirectoryOnly);
                    Regex packageFileName = new Regex(_UpgradePackageNameFormat);
                    foreach (var fileName in fileNames)
                    {
                        string file = Path.GetFileName(fileName);
                        if(packageFileName.IsMatch(file))
                        {
                            FileInfo fi = new FileInfo(fileName);
                            // Size is bytes divided by 1048576, rounded to two places, so a
                            // 5,242,880-byte file shows as 5MB.
                            string size = string.Format(_MBFormat, (Math.Round((decimal)(fi.Length) / 1048576, 2)).ToString());
                            SelectUpgradeFileListItem item = new SelectUpgradeFileListItem
                            {
                                LastWriteTime = fi.LastWriteTime,
                                Size = size,
                                PackagePath = fileName
                            };
                            var languageResource = LanguageHelper.LanguageResource;
                            // The version text is the file name with the extension and the
                            // "IXVOTRA.FIRMWARE." prefix removed. Every package found is treated as
                            // firmware.
                            item.Version = file.Replace(".mpcupdate", "").Replace("IXVOTRA.FIRMWARE.","");
                            item.PackageTypeName = languageResource["LAN_Firmware"];
                            item.PackageName = string.Format(_PackageNameFormat, file, languageResource["LAN_Firmware"]);
                            item.PackageType = UpgradePackageType.Firmware;
                            _UpgradePackageList.Add(item);
                        }
                    }
                }
            }
            // Packages from all drives are ordered together, newest write time first.
            _UpgradePackageList = _UpgradePackageList.OrderByDescending(p => p.LastWriteTime).ToList();
            IsSearchingPackage = false;
            // IsHavePackage is set before RefreshData runs, because RefreshShowDataList returns
            // early while it is false. The collections are rebuilt on the dispatcher because they
            // are bound to the view and the constructor runs this method on a background task.
            if (_UpgradePackageList.Count > 0)
            {
                IsHavePackage = true;
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    RefreshData(_UpgradePackageList);
                }));
            }
            else
            {
                IsHavePackage = false;
            }

        }

        /// <summary>
        /// A null row does nothing. If no live data is available, the condition below is false,
        /// because Convert.ToInt32 of a null value gives 0, and the package opens straight away.
        /// </summary>
        async void SelectUpgradePackage(SelectUpgradeFileListItem? obj)
        {
            if (obj != null)
            {
                NngLiveData? nngLiveData = ControllerAPI.GetNngLiveData();
                // Asks to vent first only when all of these hold: bit 0 of PMStatus is set,
                // control is not Failed, control has not finished (Completed with progress 100),
                // and the extended output mode list has more than two entries with entry 1 not set
                // to Alarm.
                if (Convert.ToInt32(nngLiveData?.PMStatus & 0x01) == 1
                    && nngLiveData?.ControlStatus != ControllerRunningStatus.Failed
                    && (nngLiveData?.ControlStatus != ControllerRunningStatus.Completed || nngLiveData?.ControlExecutinngProgress < 100)
                    && nngLiveData?.ExtendInterfaceDOMode?.Count > 2 && nngLiveData?.ExtendInterfaceDOMode[1] != ExtendInterfaceOutputMode.Alarm
                    )
                {
                    var languageResource = LanguageHelper.LanguageResource;
                    string title = languageResource["LAN_Tip"];
                    string contentText = languageResource["LAN_VentTip"];
                    QuestionDialog? questionDialog = new QuestionDialog(title, contentText, languageResource["LAN_Yes"], languageResource["LAN_No"]);
                    var dialogResult = questionDialog.ShowDialog();
                    // Declining leaves the page as it is and opens nothing.
                    if (dialogResult == true)
                    {
                        ControllerAPI.SetVent();
                        // On a gas board the vent is awaited. The task checks the copied LiveData
                        // once a second for Completed with progress at least 100 and gives up
                        // after 60 checks, about a minute; the package opens either way.
                        // IsWaitingVent is true for the whole wait.
                        if (nngLiveData?.BoardType == ControllerBoardType.Gas)
                        {
                            int sumCount = 0;
                            IsWaitingVent = true;
                            await Task.Run(() =>
                            {
                                while (sumCount < 60)
                                {
                                    Thread.Sleep(1000);
                                    if (LiveData.ControlStatus == ControllerRunningStatus.Completed && LiveData.ControlExecutinngProgress >= 100)
                                    {
                                        break;
                                    }
                                    sumCount++;
                                }
                            });
                            IsWaitingVent = false;
                        }
                        // The handler is removed only after the wait, because the wait reads the
                        // values it supplies. It is dropped before the modal decompression window
                        // opens.
                        DecompressionWindow decompressionWindow = new DecompressionWindow(obj);
                        IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                        decompressionWindow.ShowDialog();
                    }
                }
                else
                {
                    DecompressionWindow decompressionWindow = new DecompressionWindow(obj);
                    IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    decompressionWindow.ShowDialog();
                }
            }
        }


        bool CheckVersion(int majorVersion, int minorVersion, int buildVersion, int revisionVersion)
        {
            var productInfo = SystemAPI.GetProductInfo();
            string[] version = productInfo.Host.FirmwareVersion.Split(new char[] { '.' });
            for (int i = 0; i < version.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        // A part that does not parse leaves the out value at 0, so for
                        // non-negative arguments the comparison just moves on to the next part.
                        if (int.TryParse(version[i], out int majorVersionOld) && majorVersion > majorVersionOld)
                            return true;
                        else if (majorVersion < majorVersionOld)
                            return false;
                        break;
                    case 1:
                        if (int.TryParse(version[i], out int minorVersionOld) && minorVersion > minorVersionOld)
                            return true;
                        else if (minorVersion < minorVersionOld)
                            return false;
                        break;
                    case 2:
                        if (int.TryParse(version[i], out int buildVersionOld) && buildVersion > buildVersionOld)
                            return true;
                        else if (buildVersion < buildVersionOld)
                            return false;
                        break;
                    case 3:
                        if (int.TryParse(version[i], out int revisionVersionOld))
                        {
                            if (revisionVersion >= revisionVersionOld)
                                return true;
                            else
                                break;
                        }
                        break;
                }

            }
            return false;
        }
        /// <summary>
        /// Removes the sample handler before leaving; GoHomepage does the same before going home.
        /// </summary>
        public override void GoBack()
        {
            IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            base.GoBack();
        }

        public override void GoHomepage()
        {
            IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            base.GoHomepage();
        }

        /// <summary>
        /// True while SelectUpgradePackage waits for a gas board to finish venting.
        /// </summary>
        bool _IsWaitingVent;
        public bool IsWaitingVent
        {
            get => _IsWaitingVent;
            set
            {
                SetProperty(ref  _IsWaitingVent, value);
            }
        }
    }


    /// <summary>
    /// One row in the package list, raising change notifications for each property. FindUpgradeFile
    /// fills in the write time, size, path, version text, names and package type.
    /// </summary>
    public class SelectUpgradeFileListItem : ObservableObject
    {
        int _MajorVersion;
        public int MajorVersion
        {
            get => _MajorVersion;
            set
            {
                SetProperty(ref _MajorVersion, value);
            }
        }

        int _MinorVersion;
        public int MinorVersion
        {
            get => _MinorVersion;
            set
            {
                SetProperty(ref _MinorVersion, value);
            }
        }

        int _BuildVersion;
        public int BuildVersion
        {
            get => _BuildVersion;
            set
            {
                SetProperty(ref _BuildVersion, value);
            }
        }

        int _RevisionVersion;
        public int RevisionVersion
        {
            get => _RevisionVersion;
            set
            {
                SetProperty(ref _RevisionVersion, value);
            }
        }

        DateTime _LastWriteTime;
        public DateTime LastWriteTime
        {
            get => _LastWriteTime;
            set
            {
                SetProperty(ref _LastWriteTime, value);
            }
        }


        string _Size;
        public string Size
        {
            get => _Size;
            set
            {
                SetProperty(ref _Size, value);
            }
        }

        string _Version;
        public string Version
        {
            get => _Version;
            set
            {
                SetProperty(ref _Version, value);
            }
        }

        string _PackageName;
        public string PackageName
        {
            get => _PackageName;
            set
            {
                SetProperty(ref _PackageName, value);
            }
        }

        string _PackageTypeName;
        public string PackageTypeName
        {
            get => _PackageTypeName;
            set
            {
                SetProperty(ref _PackageTypeName, value);
            }
        }

        string _PackagePath;
        public string PackagePath
        {
            get => _PackagePath;
            set
            {
                SetProperty(ref _PackagePath, value);
            }
        }

        UpgradePackageType _PackageType;
        public UpgradePackageType PackageType
        {
            get => _PackageType;
            set
            {
                SetProperty(ref _PackageType, value);
            }
        }
    }
}
