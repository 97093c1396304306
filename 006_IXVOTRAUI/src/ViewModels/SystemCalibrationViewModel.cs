/*
 * Builds the system calibration menu and pages it. RefreshShowContent fills AllDatas with six
 * fixed entries, plus one more when the electrical module is online. It then recomputes PageCount
 * and clamps PageNumber. RefreshShowDataList copies the current page's slice into
 * SystemShowSettings, which the view binds. The paging callback and the slide commands change
 * PageNumber and then call RefreshShowDataList. Click maps an entry's SettingPageCommand to a
 * modal calibration window. Each window receives the _Role given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Framework;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;

namespace IXVOTRA.UI.ViewModels
{
    public class SystemCalibrationViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Full, unpaged list of entries; only its current page is exposed through
        /// SystemShowSettings.
        /// </summary>
        private ObservableCollection<ShowSetting> _AllDatas = new ObservableCollection<ShowSetting>();
        public ObservableCollection<ShowSetting> AllDatas
        {
            get
            {
                return _AllDatas;
            }
            set
            {
                SetProperty(ref this._AllDatas, value);
            }
        }
        /// <summary>
        /// Current page of AllDatas. RefreshShowDataList replaces this collection on every page
        /// change instead of editing it in place.
        /// </summary>
        private ObservableCollection<ShowSetting> _SystemShowSettings = new ObservableCollection<ShowSetting>();
        public ObservableCollection<ShowSetting> SystemShowSettings
        {
            get
            {
                return _SystemShowSettings;
            }
            set
            {
                SetProperty(ref this._SystemShowSettings, value);
            }
        }

        /// <summary>
        /// Role passed into every calibration window this view model opens.
        /// </summary>
        private NngCalibrationRole _Role;
        private PagingConfig _PagingConfig;
        public PagingConfig PagingConfig
        {
            get
            {
                return _PagingConfig;
            }
            set
            {
                SetProperty(ref this._PagingConfig, value);
            }
        }



        public ICommand ClickCommand { get; private set; }
        public ICommand SlideFlipUpCommand { get; private set; }
        public ICommand SlideFlipDownCommand { get; private set; }

        public SystemCalibrationViewModel(NngCalibrationRole role)
        {
            ClickCommand = new RelayCommand<ShowSetting>(Click);
            SlideFlipUpCommand = new RelayCommand(SlideFlipUp);
            SlideFlipDownCommand = new RelayCommand(SlideFlipDown);

            _Role = role;

            // The callback stores the new page index before re-slicing, because
            // RefreshShowDataList reads PageNumber to choose the slice.
            PagingConfig = new PagingConfig(1, 6, pageIndex =>
            {
                PagingConfig.PageNumber = pageIndex;
                RefreshShowDataList();
            });

            // Must run after PagingConfig is created, because it sets PageCount and PageNumber on
            // it.
            RefreshShowContent();
        }

        /// <summary>
        /// 更新显示内容
        /// </summary>
        private void RefreshShowContent()
        {
            LanguageResource language = LanguageHelper.LanguageResource;

            // Clearing first lets this method be called again without duplicating entries.
            AllDatas.Clear();

            AllDatas.Add(new ShowSetting()
            {
                Name = language[LanguageConstant.LAN_PressureModuleCalibration],
                Icon = "Calibration_Module_DrawingImage",
                SettingPageCommand = SettingPageCommand.OpenSystemCalibration_PressureModuleCalibration
            });
            // Liquid and gas controllers get different labels, but both entries carry the same
            // command. Click therefore routes both to OpenLiquidSourceModuleCalibration, which
            // picks the window from BoardType.
            if (ControllerAPI.IsLiquidControl)
            {
                AllDatas.Add(new ShowSetting()
                {
                    Name = language[LanguageConstant.LAN_LiquidSourceModuleCalibration],
                    Icon = "Calibration_LiquidSource_DrawingImage",
                    SettingPageCommand = SettingPageCommand.OpenSystemCalibration_LiquidSourceModuleCalibration
                });
            }
            else
            {
                AllDatas.Add(new ShowSetting()
                {
                    Name = language[LanguageConstant.LAN_GasSourceModuleCalibration],
                    Icon = "Calibration_LiquidSource_DrawingImage",
                    SettingPageCommand = SettingPageCommand.OpenSystemCalibration_LiquidSourceModuleCalibration
                });
            }
            AllDatas.Add(new ShowSetting()
            {
                Name = language[LanguageConstant.LAN_ValvesSelfCalibration],
                Icon = "Calibration_self_DrawingImage",
                SettingPageCommand = SettingPageCommand.OpenSystemCalibration_ValvesSelfCalibration
            });
            AllDatas.Add(new ShowSetting()
            {
                Name = language[LanguageConstant.LAN_ModuleAutoCalibration],
                Icon = "Calibration_Auto_DrawingImage",
                SettingPageCommand = SettingPageCommand.OpenSystemCalibration_AutoCalibration
            });
            AllDatas.Add(new ShowSetting()
            {
                Name = language[LanguageConstant.LAN_CalibrationRecord],
                Icon = "Calibration_ExpiredRemind_DrawingImage",
                SettingPageCommand = SettingPageCommand.OpenSystemCalibration_CalibrationRecord,
            });
            AllDatas.Add(new ShowSetting()
            {
                Name = language[LanguageConstant.LAN_CalibrationOverdueRemind],
                Icon = "Calibration_Record_DrawingImage",
                SettingPageCommand = SettingPageCommand.OpenSystemCalibration_CalibrationOverdueRemind
            });
            // The electrical entry is added only if the module is online when the list is built.
            // The list then holds 7 entries instead of 6.
            if (ControllerAPI.GetLiveData().ElectricalIsOnline)
                AllDatas.Add(new ShowSetting()
                {
                    Name = language[LanguageConstant.LAN_ElectricalMeasurementCalibration],
                    Icon = "electricalCalibration_SysSet_DrawingImage",
                    SettingPageCommand = SettingPageCommand.OpenSystemCalibration_ElectricalMeasurementCalibration
                });

            // Example: with 7 entries and 6 items per page, 7/6 = 1.17 rounds up to 2 pages. With
            // 6 entries, it gives exactly 1 page.
            PagingConfig.PageCount = (int)Math.Ceiling((double)AllDatas.Count / PagingConfig.ItemsCountPerPage);
            // If the electrical entry disappears while the user is on page 2 of 2, PageCount drops
            // to 1 and PageNumber is pulled back to 1, so the slice is never empty.
            if (PagingConfig.PageNumber > PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
            }

            RefreshShowDataList();
        }

        private void RefreshShowDataList()
        {
            List<ShowSetting> list = new List<ShowSetting>();
            // Example with 6 items per page: page 1 covers indices 0–5 (begin 0, end 6), and page
            // 2 covers indices 6–11 (begin 6, end 12). endIndex is exclusive.
            int beginIndex = (PagingConfig.PageNumber - 1) * PagingConfig.ItemsCountPerPage;
            int endIndex = PagingConfig.PageNumber * PagingConfig.ItemsCountPerPage;
            // Scans the whole list and keeps indices in the range, so an end index past the last
            // entry needs no special handling.
            for (int i = 0; i < AllDatas.Count; i++)
            {
                if (beginIndex <= i && i < endIndex)
                {
                    list.Add(AllDatas[i]);
                }
            }

            SystemShowSettings = new ObservableCollection<ShowSetting>(list);
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="obj"></param>
        private void Click(ShowSetting obj)
        {
            // Reads obj.SettingPageCommand directly. Entries whose command has no case here do
            // nothing.
            switch (obj.SettingPageCommand)
            {
                case SettingPageCommand.OpenSystemCalibration_LiquidSourceModuleCalibration:
                    OpenLiquidSourceModuleCalibration();
                    break;
                case SettingPageCommand.OpenSystemCalibration_ValvesSelfCalibration:
                    OpenValvesSelfCalibration();
                    break;
                case SettingPageCommand.OpenSystemCalibration_PressureModuleCalibration:
                    OpenPressureModuleCalibration();
                    break;
                case SettingPageCommand.OpenSystemCalibration_CalibrationRecord:
                    OpenCalibrationRecord();
                    break;
                case SettingPageCommand.OpenSystemCalibration_CalibrationOverdueRemind:
                    OpenCalibrationOverdueRemind();
                    break;
                case SettingPageCommand.OpenSystemCalibration_AutoCalibration:
                    OpenAutoCalibration();
                    break;
                case SettingPageCommand.OpenSystemCalibration_ElectricalMeasurementCalibration:
                    OpenElectricalCalibration();
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// 向上翻
        /// </summary>
        private void SlideFlipUp()
        {
            // Wraps around: going up from page 1 lands on the last page. With a single page, this
            // just redisplays page 1.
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
        /// 向下翻
        /// </summary>
        private void SlideFlipDown()
        {
            // Wraps around: going down from the last page returns to page 1. With a single page,
            // this just redisplays page 1.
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
        /// 模块自动标定
        /// </summary>
        private void OpenAutoCalibration()
        {
            // Checks the controller's live data in order. The external module must be online, and
            // at least one of the IPML and IPMH modules must be online, before the
            // auto-calibration window opens.
            var data = ControllerAPI.GetLiveData();
            LanguageResource langRes = LanguageHelper.LanguageResource;
            // When the external module is offline, this warning is the only one shown, even if
            // IPML and IPMH are also offline.
            if (!data.IsExternalModuleOnline)
            {
                WarningInfoDialog ud = new WarningInfoDialog(langRes[LanguageConstant.LAN_Tip], langRes[LanguageConstant.LAN_ExtModuleOfflineWarningInfo], true);
                var result = ud.ShowDialog();
            }
            else if (!data.IPMLIsOnline && !data.IPMHIsOnline)
            {
                WarningInfoDialog ud = new WarningInfoDialog(langRes[LanguageConstant.LAN_Tip], langRes[LanguageConstant.LAN_InstrumentedModuleOfflineWarningInfo], true);
                var result = ud.ShowDialog();
            }
            else
            {
                #region 自动标定
                AutoCalibrationModulesWindow autoCalibrationModulesWindow = new AutoCalibrationModulesWindow(_Role);
                var result = autoCalibrationModulesWindow.ShowDialog();
                #endregion
            }
        }

        /// <summary>
        /// 到期标定提醒
        /// </summary>
        private void OpenCalibrationOverdueRemind()
        {
            // Modal; the returned result is not used, so nothing happens after the window closes.
            CalibrationRemindWindow calibrationRemindWindow = new CalibrationRemindWindow();
            bool? isOk = calibrationRemindWindow.ShowDialog();
        }

        /// <summary>
        /// 标定记录
        /// </summary>
        private void OpenCalibrationRecord()
        {
            // Unlike most windows here, CalibrationRecordWindow also receives the role.
            CalibrationRecordWindow calibrationRecordWindow = new CalibrationRecordWindow(_Role);
            calibrationRecordWindow.ShowDialog();
        }

        private void OpenPressureModuleCalibration()
        {
            PressureModuleCalibrartionWindow pressureModuleCalibrartionWindow = new PressureModuleCalibrartionWindow(_Role);
            pressureModuleCalibrartionWindow.ShowDialog();
        }

        private void OpenLiquidSourceModuleCalibration()
        {
            // BoardType is read at click time, not when the menu is built, so the window chosen
            // follows the controller's current state.
            var boardtype = ControllerAPI.GetLiveData().BoardType;
            // Only Liquid boards reuse the self-calibration window, with false as the first
            // argument; every other board gets the gas source window.
            if (boardtype == ControllerBoardType.Liquid)
            {
                SelfCalibrationWindow selfCalibrationWindow = new SelfCalibrationWindow(false, _Role);
                selfCalibrationWindow.ShowDialog();
            }
            else
            {
                //气体源模块标定窗口
                GasSourceModuleCalibrationWindow gasSourceModuleCalibrationWindow = new GasSourceModuleCalibrationWindow(_Role);
                gasSourceModuleCalibrationWindow.ShowDialog();
            }
        }

        private void OpenValvesSelfCalibration()
        {
            // Liquid boards reuse SelfCalibrationWindow with true as the first argument;
            // OpenLiquidSourceModuleCalibration passes false. Gas boards get
            // GasAutoCalibrationWindow, and any other board type opens nothing.
            var controllerType = ControllerAPI.GetLiveData().BoardType;
            switch (controllerType)
            {
                case ControllerBoardType.Liquid:
                    SelfCalibrationWindow selfCalibrationWindow = new SelfCalibrationWindow(true, _Role);
                    selfCalibrationWindow.ShowDialog();
                    break;
                case ControllerBoardType.Gas:
                    GasAutoCalibrationWindow gasAutoCalibrationWindow = new GasAutoCalibrationWindow(_Role);
                    gasAutoCalibrationWindow.ShowDialog();
                    break;
                default:
                    break;
            }
        }

        private void OpenElectricalCalibration()
        {
            // This entry only exists while the electrical module was online at menu build time.
            ElectricalCalibrationWindow electricalCalibrationWindow = new ElectricalCalibrationWindow(_Role);
            electricalCalibrationWindow.ShowDialog();
        }
    }
}
