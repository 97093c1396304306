/*
 * Lists upgrade packages found in the home update folder, pages them for display, and opens the
 * decompression window for the chosen one. The constructor subscribes to controller live data,
 * sets up paging and starts FindUpgradeFile on a pool thread. That search sorts the files newest
 * first and marshals RefreshData to the UI thread, which fills AllDatas and the visible ShowDatas
 * page. Choosing a package may first ask the operator to vent and wait for the controller to
 * report Ready, using the LiveData copy kept current by ReceiveLiveData. The subscription is
 * removed when a package is opened or on GoBack and GoHomepage.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Models;
using IXVOTRA.UI.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace IXVOTRA.UI.ViewModels
{
    public class SpecialUpgradeFileViewModel : WindowViewModelBase
    {
        public const string _LanguagePackageMark = "LANG";
        public const string _FirmwarePackageMark = "FIRMWARE";
        /// <summary>
        /// Size text such as 2.86MB, and the list label built as the file name followed by the
        /// localized package type in brackets.
        /// </summary>
        private const string _MBFormat = "{0}MB";
        private const string _VersionFormat = "{0}.{1}.{2}.{3}";
        private const string _PackageNameFormat = "{0}({1})";

        /// <summary>
        /// 升级文件名称验证
        /// </summary>
        private string _UpgradePackageNameFormat = @"(.*)(\.mpcupdate)$";  //(.*),表示0和无穷多个任意字符 

        private List<SelectUpgradeFileListItem> _UpgradePackageList;

        /// <summary>
        /// 检索升级文件
        /// </summary>
        public void FindUpgradeFile()
        {
            // Runs on a pool thread from the constructor and rebuilds the list from scratch on
            // each call; a missing update folder gives an empty list.
            _UpgradePackageList = new List<SelectUpgradeFileListItem>();
            string path = Path.Combine(ConfigDefine.Path_IXVOTRA_Home, "update");
            if (Directory.Exists(path))
            {
                // GetFiles on Windows matches the pattern without regard to case, but the regex
                // below is case sensitive, so a name ending in upper case .MPCUPDATE is found yet
                // skipped.
                string[] alllauageFilePaths = Directory.GetFiles(path, "*.mpcupdate", SearchOption.TopDirectoryOnly);
                Regex r = new Regex(_UpgradePackageNameFormat); // 定义一个Regex对象实例    
                foreach (var file in alllauageFilePaths)
                {
                    string fileName = Path.GetFileName(file);
                    if (r.IsMatch(fileName))
                    {
                        var fileInfo = new FileInfo(file);
                        // Bytes divided by 1,048,576 and rounded to two places with banker's
                        // rounding; 3,000,000 bytes gives 2.861..., shown as 2.86MB.
                        string fileSize = string.Format(_MBFormat, Convert.ToDecimal(Math.Round((decimal)fileInfo.Length / (1024 * 1024), 2)));             
                        var selectUpgradeFileListItem = new SelectUpgradeFileListItem()
                        {
                            LastWriteTime = fileInfo.LastWriteTime,
                            Size = fileSize,
                            PackagePath = file
                        };

                        var languageResource = LanguageHelper.LanguageResource;

                        // Every occurrence of the extension and firmware prefix is removed, so
                        // IXVOTRA.FIRMWARE.1.2.3.4.mpcupdate yields 1.2.3.4. Every matching file
                        // is labelled as firmware whatever its name.
                        selectUpgradeFileListItem.Version = fileName.Replace(".mpcupdate", "").Replace("IXVOTRA.FIRMWARE.","");
                        selectUpgradeFileListItem.PackageTypeName = languageResource["LAN_Firmware"];
                        selectUpgradeFileListItem.PackageName = string.Format(_PackageNameFormat,fileName, languageResource["LAN_Firmware"]);
                        selectUpgradeFileListItem.PackageType = UpgradePackageType.Firmware;

                        _UpgradePackageList.Add(selectUpgradeFileListItem);
                    }
                }
            }

            // 时间排序
            _UpgradePackageList = _UpgradePackageList.OrderByDescending(p => p.LastWriteTime).ToList<SelectUpgradeFileListItem>();

            // IsHavePackage must be set before RefreshData runs, because RefreshShowDataList
            // returns early while it is false. Dispatcher.Invoke waits until the UI thread has
            // replaced the bound collections.
            IsSearchingPackage = false;
            if (_UpgradePackageList.Count > 0)
            {
                IsHavePackage = true;
                Application.Current.Dispatcher.Invoke(new Action(
                delegate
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
        /// Local copy of the two live fields the vent wait loop polls; it is written from the
        /// controller event and read on a pool thread.
        /// </summary>
        LiveData _LiveData = new LiveData();
        public LiveData LiveData
        {
            get { return _LiveData; }
            set { SetProperty(ref _LiveData, value); }
        }

        /// <summary>
        /// 接收Live实时数据广播
        /// </summary>
        /// <param name="liveData"></param>
        private void ReceiveLiveData(NngClient.Model.LiveData liveData)
        {
            // Copies only the control status and progress; other incoming fields are ignored.
            LiveData.ControlStatus = liveData.ControlStatus;
            LiveData.ControlExecutinngProgress = liveData.ControlExecutinngProgress;
        }

        private bool _IsHavePackage;

        public bool IsHavePackage
        {
            get => _IsHavePackage;
            set => SetProperty(ref _IsHavePackage, value);
        }

        private bool _IsSearchingPackage;

        public bool IsSearchingPackage
        {
            get => _IsSearchingPackage;
            set => SetProperty(ref _IsSearchingPackage, value);
        }

        public SpecialUpgradeFileViewModel()
        {
            SelectUpgradePackageCommand = new RelayCommand<SelectUpgradeFileListItem>(this.SelectUpgradePackage);
            SlideFlipUpCommand = new RelayCommand(SlideFlipUp);
            SlideFlipDownCommand = new RelayCommand(SlideFlipDown);

            //订阅控制其实时数据广播
            NngClient.API.ControllerAPI.LiveDataReceived += ReceiveLiveData;

            // The subscription made above stays until GoBack, GoHomepage or SelectUpgradePackage
            // removes it; IsSearchingPackage stays true until FindUpgradeFile finishes.
            IsSearchingPackage = true;

            // The page callback stores the requested page number and rebuilds the visible slice.
            PagingConfig = new PagingConfig(1, 9, pageIndex =>
            {
                PagingConfig.PageNumber = pageIndex;
                RefreshShowDataList();
            });
            Task.Run(() =>
            {
                FindUpgradeFile();
            });
        }

        private ObservableCollection<SelectUpgradeFileListItem> _AllDatas;

        public ObservableCollection<SelectUpgradeFileListItem> AllDatas
        {
            get => _AllDatas;
            set => SetProperty(ref _AllDatas, value);
        }

        private ObservableCollection<SelectUpgradeFileListItem> _ShowDatas;

        public ObservableCollection<SelectUpgradeFileListItem> ShowDatas
        {
            get => _ShowDatas;
            set => SetProperty(ref _ShowDatas, value);
        }

        private PagingConfig _PagingConfig;

        public PagingConfig PagingConfig
        {
            get => _PagingConfig;
            set => SetProperty(ref _PagingConfig, value);
        }

        /// <summary>
        /// PageCount is the item count divided by ItemsCountPerPage, rounded up: 25 packages at 10
        /// per page give 3 pages. A stored page beyond that is pulled back to the last page.
        /// </summary>
        private void RefreshData(List<SelectUpgradeFileListItem> fileList)
        {
            AllDatas = new ObservableCollection<SelectUpgradeFileListItem>(fileList);
            PagingConfig.PageCount = (int)Math.Ceiling((double)AllDatas.Count / (double)PagingConfig.ItemsCountPerPage);
            if (PagingConfig.PageNumber > PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
            }
            RefreshShowDataList();
        }

        /// <summary>
        /// Keeps items whose index lies in [start, end): page 2 with 10 per page keeps indices 10
        /// to 19. With no packages it returns before touching ShowDatas.
        /// </summary>
        private void RefreshShowDataList()
        {
            if (!IsHavePackage) return;
            List<SelectUpgradeFileListItem> temp = new List<SelectUpgradeFileListItem>();
            int start = (PagingConfig.PageNumber - 1) * PagingConfig.ItemsCountPerPage;
            int end = PagingConfig.PageNumber * PagingConfig.ItemsCountPerPage;
            for (int i = 0; i < AllDatas.Count; i++)
            {
                if (start <= i && i < end)
                {
                    temp.Add(AllDatas[i]);
                }
            }
            ShowDatas = new ObservableCollection<SelectUpgradeFileListItem>(temp);
        }

        public ICommand SelectUpgradePackageCommand { get; private set; }

        public ICommand SlideFlipUpCommand { get; private set; }

        public ICommand SlideFlipDownCommand { get; private set; }

        private bool _IsWaitingVent;
        public bool IsWaitingVent
        {
            get { return _IsWaitingVent; }
            set { SetProperty(ref _IsWaitingVent, value); }
        }

        /// <summary>
        /// Steps back one page, wrapping from the first page to the last.
        /// </summary>
        private void SlideFlipUp()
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
        /// Steps forward one page, wrapping from the last page to the first.
        /// </summary>
        private void SlideFlipDown()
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
        /// 选择升级文件
        /// </summary>
        /// <param name="obj"></param>
        async void SelectUpgradePackage(SelectUpgradeFileListItem obj)
        {
            // Being async void, the command returns at once and the wait below leaves the UI
            // thread free. The vent prompt appears only when bit 0 of PMStatus is set, the status
            // is known, and the controller is not both Ready and at 100% progress. If no live data
            // comes back, the lifted comparisons fail and the package opens directly; declining
            // the prompt returns without opening it.
            var nngLiveData = NngClient.API.ControllerAPI.GetNngLiveData();

            //风机在运行，而且没有让风机复位过，提示操作员恢复阀的状态
            if (((nngLiveData?.PMStatus & 0x01) == 0x01)
                && nngLiveData?.ControlStatus != ControllerRunningStatus.Unkown
                && (nngLiveData?.ControlStatus != ControllerRunningStatus.Ready
                || !(nngLiveData?.ControlExecutinngProgress >= 100)))
            {
                var languageResource = LanguageHelper.LanguageResource;
                var ventHint = new QuestionDialog(languageResource["LAN_Tip"], languageResource["LAN_VentTip"], languageResource["LAN_Yes"], languageResource["LAN_No"]);
                var ret = ventHint.ShowDialog();
                if (ret.Value)
                {
                    //操作员认同，则风机回复
                    ControllerAPI.SetVent();
                    //L控制板不用等待
                    if (nngLiveData?.BoardType == ControllerBoardType.Gas)
                    {
                        //等待风机恢复,1分钟后放弃等待
                        int sumCount = 0;
                        // Only gas boards wait. The loop polls LiveData once a second on a pool
                        // thread and stops as soon as Ready with progress of 100 or more is seen.
                        // After 60 polls, about a minute, it gives up and opens the package
                        // anyway. The subscription is still active here, which keeps LiveData
                        // current, and IsWaitingVent stays true for the whole wait.
                        IsWaitingVent = true;
                        await Task.Run(() =>
                        {
                            while (sumCount < 60)
                            {
                                Thread.Sleep(1000);
                                //已成功恢复，跳出循环
                                if (LiveData.ControlStatus == ControllerRunningStatus.Ready
                                    && LiveData.ControlExecutinngProgress >= 100)
                                {
                                    break;
                                }

                                sumCount++;
                            }
                        });
                        IsWaitingVent = false;
                    }
                  
                    // Unsubscribing before the modal window opens stops live data updates to this
                    // model while decompression runs; both paths do it.
                    var select= new DecompressionWindow(obj);
                    //取消订阅控制器返回数据
                    ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    select.ShowDialog();
                    return;
                }
                else
                {
                    return;
                }
            }


            var decompre = new DecompressionWindow(obj);
            //取消订阅控制器返回数据
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            decompre.ShowDialog();
        }

        /// <summary>
        /// Removes the live data handler before navigating, so the controller API no longer calls
        /// into this model.
        /// </summary>
        public override void GoBack()
        {
            //取消订阅控制器返回数据
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            base.GoBack();
        }

        /// <summary>
        /// Same unsubscribe as GoBack, for the home page route.
        /// </summary>
        public override void GoHomepage()
        {
            //取消订阅控制器返回数据
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            base.GoHomepage();
        }
    }
}
