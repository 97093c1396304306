/*
 * View models for the system settings windows: choosing units, sound and volume, and product
 * information. SystemUnitViewModel shows a list of setting tiles and, when a tile is clicked,
 * opens a modal window; for speed and temperature it fills that window with units read from
 * ModuleAPI and writes back the chosen unit id. VoiceViewModel loads volume and tone flags from
 * PersonalizationAPI and changes a value only after the matching API call reports success.
 * ProductInfoViewModel turns the device's product information into titled cards of five or more
 * rows and shows them a page at a time; ProductItem and ItemInfo are the bindable card and row
 * types.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;

using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 单位设置视图模型
    /// </summary>
    public class SystemUnitViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Backing list of tiles; RefreshShowContent replaces the whole list rather than editing
        /// it, so a binding sees one change.
        /// </summary>
        private List<ShowSetting> _SystemShowSettings;

        /// <summary>
        /// 系统设置内容
        /// </summary>
        public List<ShowSetting> SystemShowSettings
        {
            get { return _SystemShowSettings; }
            set { SetProperty(ref _SystemShowSettings, value); }
        }
        public ICommand ClickCommand { get; private set; }
        /// <summary>
        /// The tile list is built at construction and rebuilt on theme refresh and on
        /// ControlCenter, so tile names are read again from the current language resource each
        /// time.
        /// </summary>
        public SystemUnitViewModel()
        {
            // The clicked ShowSetting arrives as the command parameter, and Click dispatches on
            // its SettingPageCommand.
            ClickCommand = new RelayCommand<ShowSetting>(Click);
            //跟换主题
            RefreshThemeAction = RefreshTheme;
            RefreshShowContent();
        }

        /// <summary>
        /// A command with no matching case does nothing. CustomPressureUnit is handled here even
        /// though RefreshShowContent lists only three tiles.
        /// </summary>
        private void Click(ShowSetting obj)
        {
            switch (obj.SettingPageCommand)
            {
                case SettingPageCommand.CustomPressureUnit:
                    OpenCustomPressureUnit();
                    break;
                case SettingPageCommand.UnitCollectionConfig:
                    OpenSetOfPressureUnits();
                    break;
                case SettingPageCommand.VelocityUnit:
                    OpenVelocityUnit();
                    break;
                case SettingPageCommand.TemperatureUnit:
                    OpenTemperatureUnit();
                    break;
            }
        }
        /// <summary>
        /// Opens the custom pressure unit window modally, with its title set from the language
        /// resource.
        /// </summary>
        private void OpenCustomPressureUnit()
        {
            CustomUnitWindow customUnitWindow = new CustomUnitWindow();
            customUnitWindow.Title = LanguageHelper.LanguageResource[Language.LAN_CustomPressureUnit];
            customUnitWindow.ShowDialog();
        }
        /// <summary>
        /// Opens the unit collection window modally without setting a title here.
        /// </summary>
        private void OpenSetOfPressureUnits()
        {
            UnitCollectionConfigWindow unitCollectionConfigWindow = new UnitCollectionConfigWindow();
            unitCollectionConfigWindow.ShowDialog();
        }
        /// <summary>
        /// Reads the speed units; when GetRateUnits returns null, no window opens. The flow matches
        /// OpenTemperatureUnit: build rows, show them modally, then write back only a changed
        /// choice.
        /// </summary>
        private void OpenVelocityUnit()
        {
            NngComm.BusinessModel.Module.NngUnits units = IXVOTRA.NngClient.API.Module.ModuleAPI.GetRateUnits();
            if (units != null)
            {
                SelectUnitWindow selectUnitWindow = new SelectUnitWindow();
                // The selection window's view model is used both to colour rows and to read the
                // chosen id after the dialog closes.
                SelectUnitViewModel selectUnitViewModel = selectUnitWindow._ViewModel as SelectUnitViewModel;
                List<UnitDataInfo> listData = new List<UnitDataInfo>();
                // One row per unit, in the order received. A row is checked when its Id equals
                // SelectedUnitId, so at most one row starts checked if ids are unique.
                for (int j = 0; j < units.Units.Count; j++)
                {
                    listData.Add(new UnitDataInfo
                    {
                        Id = units.Units[j].Id,
                        Unit = units.Units[j].Name,
                        IsChecked = units.SelectedUnitId == units.Units[j].Id,
                        IsEnabled = units.Units[j].Enable,
                        IsCustom = units.Units[j].IsCustomized,
                        Color = selectUnitViewModel.GetUnitColor(units.Units[j].IsCustomized),
                    });
                }
                // Custom unit and paging buttons are hidden because this list is complete and
                // shown on one page.
                selectUnitViewModel.IsShowCustomUnitButton = false;
                selectUnitViewModel.IsShowPagingButton = false;
                selectUnitViewModel.ShowDatas = new ObservableCollection<UnitDataInfo>(listData);
                selectUnitWindow.Title = LanguageHelper.LanguageResource[Language.LAN_VelocityUnit];
                // The unit is written only if the dialog was confirmed with true; cancelling
                // leaves the device setting as it was.
                if (selectUnitWindow.ShowDialog().Value == true)
                {
                    int selectedUnitId = selectUnitViewModel.SelectUnitID;
                    // Choosing the unit that is already selected returns without an API call or a
                    // message.
                    if (selectedUnitId == units.SelectedUnitId)
                    {
                        return;
                    }
                    // The id goes to the API as a decimal string, for example 3 becomes "3". A
                    // false result shows a tip dialog whose text joins the Save and Failed strings
                    // through CombineMultiLanguage.
                    if (!IXVOTRA.NngClient.API.Module.ModuleAPI.SetRateUnits(selectedUnitId.ToString()))
                    {
                        InformationDialog informationDialog = new InformationDialog(LanguageHelper.LanguageResource[Language.LAN_Tip],
                                CombineMultiLanguage(new List<string>() { LanguageHelper.LanguageResource[Language.LAN_Save], LanguageHelper.LanguageResource[Language.LAN_Failed] }));
                        informationDialog.ShowDialog();
                    }
                }
            }
        }
        /// <summary>
        /// Temperature counterpart of OpenVelocityUnit, using GetTUnits and SetTUnits; a null unit
        /// list opens nothing.
        /// </summary>
        private void OpenTemperatureUnit()
        {
            NngComm.BusinessModel.Module.NngUnits temperatureUnitInfo = IXVOTRA.NngClient.API.Module.ModuleAPI.GetTUnits();
            if(temperatureUnitInfo != null)
            {
                SelectUnitWindow selectUnitWindow = new SelectUnitWindow();
                SelectUnitViewModel selectUnitViewModel = selectUnitWindow._ViewModel as SelectUnitViewModel;
                List<UnitDataInfo> listData = new List<UnitDataInfo>();
                // Each temperature unit becomes one row; IsChecked marks the unit whose Id equals
                // SelectedUnitId.
                for (int i = 0; i < temperatureUnitInfo.Units.Count; i++)
                {
                    listData.Add(new UnitDataInfo
                    {
                        Id = temperatureUnitInfo.Units[i].Id,
                        Unit = temperatureUnitInfo.Units[i].Name,
                        IsChecked = temperatureUnitInfo.SelectedUnitId == temperatureUnitInfo.Units[i].Id,
                        IsEnabled = temperatureUnitInfo.Units[i].Enable,
                        IsCustom = temperatureUnitInfo.Units[i].IsCustomized,
                        Color = selectUnitViewModel.GetUnitColor(temperatureUnitInfo.Units[i].IsCustomized),
                    });
                }
                selectUnitViewModel.IsShowCustomUnitButton = false;
                selectUnitViewModel.IsShowPagingButton = false;
                selectUnitViewModel.ShowDatas = new ObservableCollection<UnitDataInfo>(listData);
                selectUnitWindow.Title = LanguageHelper.LanguageResource[Language.LAN_TemperatureUnit];
                // Only a true dialog result continues to the compare and write steps below.
                if(selectUnitWindow.ShowDialog().Value == true)
                {
                    int selectedUnitId = selectUnitViewModel.SelectUnitID;
                    // An unchanged selection skips SetTUnits entirely.
                    if (selectedUnitId == temperatureUnitInfo.SelectedUnitId)
                    {
                        return;
                    }
                    if (!IXVOTRA.NngClient.API.Module.ModuleAPI.SetTUnits(selectedUnitId.ToString()))
                    {
                        InformationDialog informationDialog = new InformationDialog(LanguageHelper.LanguageResource[Language.LAN_Tip],
                                CombineMultiLanguage(new List<string>() { LanguageHelper.LanguageResource[Language.LAN_Save], LanguageHelper.LanguageResource[Language.LAN_Failed] }));
                        informationDialog.ShowDialog();
                    }
                }
            }
            
            
        }

        /// <summary>
        /// Rebuilds the three tiles with names from the current language resource; Icon is a name
        /// string passed to the view, and SettingPageCommand is what Click switches on.
        /// </summary>
        private void RefreshShowContent()
        {
            LanguageResource languageResource = LanguageHelper.LanguageResource;
            SystemShowSettings = new List<ShowSetting>()
            {
                new ShowSetting(){Name = languageResource[Language.LAN_UnitCollectionConfig], Icon = "setOfPressureUnits_SysSet_DrawingImage",  SettingPageCommand = SettingPageCommand.UnitCollectionConfig},
                new ShowSetting(){Name = languageResource[Language.LAN_VelocityUnit], Icon = "rateUnitSet_SysSet_DrawingImage",  SettingPageCommand = SettingPageCommand.VelocityUnit},
                new ShowSetting(){Name = languageResource[Language.LAN_TemperatureUnit], Icon = "temperatureUnitSet_SysSet_DrawingImage",  SettingPageCommand = SettingPageCommand.TemperatureUnit},
                
            };
        }
        /// <summary>
        /// Assigned to RefreshThemeAction in the constructor, so a theme change rebuilds the tiles.
        /// </summary>
        private void RefreshTheme()
        {
            RefreshShowContent();
        }
        /// <summary>
        /// The base ControlCenter runs first, and then the tile list is rebuilt.
        /// </summary>
        public override void ControlCenter()
        {
            base.ControlCenter();
            RefreshShowContent();
        }
    }
    #region  语音设置
    /// <summary>
    /// Holds the volume and four tone switches. Each toggle command asks PersonalizationAPI to set
    /// the opposite of the current flag and flips the property only when the call returns true.
    /// </summary>
    public class VoiceViewModel : WindowViewModelBase
    {
        public VoiceViewModel()
        {
            // Commands are created before the device values are read, so they exist even when
            // GetVolumeInfo fails.
            TouchToneCommand = new RelayCommand(SetTouchTone);
            PromptToneCommand = new RelayCommand(SetPromptTone);
            OverrangeToneCommand = new RelayCommand(SetOverrangeTone);
            IncreaseVolumeCommand = new RelayCommand(IncreaseVolume);
            ReduceVolumeCommand = new RelayCommand(ReduceVolume);
            SwitchToneCommand = new RelayCommand(SwitchTone);
            NngComm.BusinessModel.SysData.NngVolumeInfo volumeInfo = NngClient.API.PersonalizationAPI.GetVolumeInfo();
            // When no volume info is returned, a warning is logged and every value keeps its
            // default: volume 0 and all tones off.
            if (volumeInfo == null)
            {
                DataCenter.ProgramLogHelper.Warn("PersonalizationAPI.GetVolumeInfo Error", "UI");
            }
            else
            {
                // The values are loaded through the property setters. VolumeValue therefore calls
                // SetNngVolume unless the volume is 0, and a true touch or prompt flag also writes
                // UserConfig and saves it.
                VolumeValue = volumeInfo.Volume;
                TouchToneEnable = volumeInfo.TouchToneEnable;
                PromptToneEnable = volumeInfo.PromptToneEnable;
                OverrangeToneEnable = volumeInfo.OverrangeToneEnable;
                SwitchToneEnable = volumeInfo.PressureSwitchToneEnable;
            }
        }

        /// <summary>
        /// Last volume that the device accepted, from 0 to 100 when changed through the volume
        /// commands.
        /// </summary>
        private int _VolumeValue;

        public int VolumeValue
        {
            get { return _VolumeValue; }
            // An equal value returns at once with no device call. Any other value is stored and
            // announced only when SetNngVolume returns true; on failure the property keeps its
            // previous value.
            set
            {
                //每次必须操作PLC成功才能赋值
                if (_VolumeValue == value)
                {
                    return;
                }
                if (SetNngVolume(value))
                {
                    SetProperty(ref _VolumeValue, value);
                }
            }
        }
        private bool _TouchToneEnable;
        /// <summary>
        /// 触摸音是否开启
        /// </summary>
        public bool TouchToneEnable
        {
            get { return _TouchToneEnable; }
            set
            {
                // Side effects run only when SetProperty reports a change, so setting the same
                // value again does not save UserConfig.
                if (SetProperty(ref _TouchToneEnable, value))
                {
                    // The flag is copied to the user config and to SoundHelper's key-tone switch,
                    // and then the config is saved.
                    UserConfig.Instance.IsEnableButtonTone = value;
                    MaterialDesignThemesBase.SoundHelper.IsEnableKeyTone = value;
                    UserConfig.Instance.Save();
                }

            }
        }
        private bool _PromptToneEnable;

        /// <summary>
        /// 提示音是否开启
        /// </summary>
        public bool PromptToneEnable
        {
            get { return _PromptToneEnable; }
            set
            {
                // Works like TouchToneEnable: on a change the prompt-tone flag goes to UserConfig
                // and SoundHelper, and UserConfig is saved.
                if(SetProperty(ref _PromptToneEnable, value))
                {
                    UserConfig.Instance.IsEnablePromptTone = value;
                    MaterialDesignThemesBase.SoundHelper.IsEnablePromptTone = value;
                    UserConfig.Instance.Save();
                }
                
            }
        }
        private bool _OverrangeToneEnable;
        /// <summary>
        /// 超差告警音是否开启
        /// </summary>
        public bool OverrangeToneEnable
        {
            get { return _OverrangeToneEnable; }
            set
            {
                // Only stores and announces the flag; persisting it is left to the
                // SetOverrangeToneEnable call in SetOverrangeTone.
                SetProperty(ref _OverrangeToneEnable, value);
            }
        }
        private bool _SwitchToneEnable;
        /// <summary>
        /// 压力开关动作音是否开启
        /// </summary>
        public bool SwitchToneEnable
        {
            get { return _SwitchToneEnable; }
            set
            {
                // Only stores the flag; SwitchTone sends it to the device first through
                // SetPressureSwitchToneEnable.
                SetProperty(ref _SwitchToneEnable, value);
            }
        }

        /// <summary>
        /// 切换触摸音
        /// </summary>
        public IRelayCommand TouchToneCommand { get; private set; }

        /// <summary>
        /// 切换提示音
        /// </summary>
        public IRelayCommand PromptToneCommand { get; private set; }

        /// <summary>
        /// 切换超差告警音
        /// </summary>
        public IRelayCommand OverrangeToneCommand { get; private set; }

        /// <summary>
        /// 音量加
        /// </summary>
        public IRelayCommand IncreaseVolumeCommand { get; private set; }

        /// <summary>
        /// 音量减
        /// </summary>
        public IRelayCommand ReduceVolumeCommand { get; private set; }

        /// <summary>
        /// Bound to SwitchTone, the pressure-switch tone toggle.
        /// </summary>
        public IRelayCommand SwitchToneCommand { get; private set; }

        /// <summary>
        /// Sends the inverse of the current flag. For example, with the tone on it sends false, and
        /// on success the setter turns the tone off and saves the config.
        /// </summary>
        public void SetTouchTone()
        {
            if (NngClient.API.PersonalizationAPI.SetTouchToneEnable(TouchToneEnable == false))
            {
                TouchToneEnable = !TouchToneEnable;
            }
        }

        /// <summary>
        /// Same pattern for the prompt tone: the local flag flips only after SetPromptToneEnable
        /// returns true.
        /// </summary>
        public void SetPromptTone()
        {
            if(NngClient.API.PersonalizationAPI.SetPromptToneEnable(PromptToneEnable == false))
            {
                PromptToneEnable = !PromptToneEnable;
            }
        }
        /// <summary>
        /// The overrange tone flips locally only after SetOverrangeToneEnable succeeds; there is no
        /// config write.
        /// </summary>
        public void SetOverrangeTone()
        {
            if (NngClient.API.PersonalizationAPI.SetOverrangeToneEnable(OverrangeToneEnable == false))
            {
                OverrangeToneEnable = !OverrangeToneEnable;
            }
        }
        /// <summary>
        /// Raises the volume in steps of 5, capped at 100. For example, 98 gives 103, which is
        /// clamped to 100.
        /// </summary>
        public void IncreaseVolume()
        {

            int volume = VolumeValue + 5;
            if (volume > 100)
            {
                volume = 100;
            }
            // The value is sent here and, once accepted, assigned to VolumeValue, whose setter
            // sends it through SetNngVolume again before storing it.
            if (SetNngVolume(volume))
            {
                VolumeValue = volume;
            }
        }

        /// <summary>
        /// Lowers the volume in steps of 5, with a floor of 0. For example, 3 gives -2, which is
        /// clamped to 0.
        /// </summary>
        public void ReduceVolume()
        {

            int volume = VolumeValue - 5;
            if (volume < 0)
            {
                volume = 0;
            }
            if (SetNngVolume(volume))
            {
                VolumeValue = volume;
            }
        }

        /// <summary>
        /// All volume writes go through this method; its bool result decides whether the view model
        /// keeps the new value.
        /// </summary>
        public bool SetNngVolume(int volumeValue)
        {
            return NngClient.API.PersonalizationAPI.SetVolumeValue(volumeValue);
        }


        /// <summary>
        /// Going back closes the window through RaiseCloseRequest with true.
        /// </summary>
        public override void GoBack()
        {
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Toggles the pressure-switch tone by sending the inverse flag and flipping
        /// SwitchToneEnable only on success.
        /// </summary>
        private void SwitchTone()
        {
            if (NngClient.API.PersonalizationAPI.SetPressureSwitchToneEnable(SwitchToneEnable == false))
            {
                SwitchToneEnable = !SwitchToneEnable;
            }
        }

    }
    #endregion

    #region 产品信息
    /// <summary>
    /// ProductItemList holds every card, and ShowDatas holds only the cards on the current page, as
    /// cut out by RefreshShowData.
    /// </summary>
    public class ProductInfoViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Full list of cards, rebuilt by AnalysisProductInfo; it is empty when no product info is
        /// returned.
        /// </summary>
        private ObservableCollection<ProductItem> _ProductItemList;

        public ObservableCollection<ProductItem> ProductItemList
        {
            get { return _ProductItemList; }
            set { SetProperty(ref _ProductItemList, value); }
        }
        /// <summary>
        /// Cards for the current page only; it is replaced with a new collection on every page
        /// change.
        /// </summary>
        private ObservableCollection<ProductItem> _ShowDatas;

        public ObservableCollection<ProductItem> ShowDatas
        {
            get { return _ShowDatas; }
            set { SetProperty(ref _ShowDatas, value); }
        }
        /// <summary>
        /// Holds PageNumber, PageCount and ItemsCountPerPage; the paging maths in this class reads
        /// these three values.
        /// </summary>
        private PagingConfig _PagingConfig;
        public PagingConfig PagingConfig
        {
            get { return _PagingConfig; }
            set { SetProperty(ref _PagingConfig, value); }
        }
        /// <summary>
        /// 翻页上一页
        /// </summary>
        public ICommand SlideFlipUpCommand { get; private set; }

        /// <summary>
        /// 翻页下一页
        /// </summary>
        public ICommand SlideFlipDownCommand { get; private set; }

        public ProductInfoViewModel()
        {
            //翻页上一页
            SlideFlipUpCommand = new RelayCommand(SlideFlipUp);

            //翻页下一页
            SlideFlipDownCommand = new RelayCommand(SlideFlipDown);

            LanguageResource languageResource = LanguageHelper.LanguageResource;
            // The callback stores the requested page index and redraws the page. It reads the
            // PagingConfig property when called, after this assignment has completed.
            PagingConfig = new PagingConfig(1, 2, (int pageIndex) =>
            {
                PagingConfig.PageNumber = pageIndex;
                RefreshShowData();
            });

            // The cards are loaded once, when the view model is built; nothing here reloads them
            // later.
            GetProductInfo();
        }

        /// <summary>
        /// Builds the cards, derives the page count, clamps the current page, and then shows that
        /// page.
        /// </summary>
        private void GetProductInfo()
        {
            AnalysisProductInfo();

            // Page count is cards divided by page size, rounded up. For example, 5 cards at 2 per
            // page gives Ceiling(2.5) = 3.
            PagingConfig.PageCount = (int)Math.Ceiling(ProductItemList.Count / (double)PagingConfig.ItemsCountPerPage);
            // The page number is clamped when it exceeds the count. With no cards, PageCount is 0,
            // the page becomes 0, and RefreshShowData shows nothing.
            if (PagingConfig.PageNumber > PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
            }
            RefreshShowData();
        }

        /// <summary>
        /// 解析产品信息
        /// </summary>
        private void AnalysisProductInfo()
        {
            LanguageResource languageResource = LanguageHelper.LanguageResource;
            ProductItemList = new ObservableCollection<ProductItem>();

            NngComm.BusinessModel.SysData.NngProductInfo productInfo = NngClient.API.SystemAPI.GetProductInfo();
            // With no product info, the list stays empty and no card is built.
            if (productInfo == null)
            {
                return;
            }
            // The board type is read once and used only to name modules whose PMType is 2.
            ControllerBoardType controllerBoardType = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().BoardType;
            //Host
            ProductItem productItemHost = new ProductItem();
            productItemHost.Title = languageResource[Language.LAN_Host];
            productItemHost.IconSource = "host_Icon_DrawingImage";
            productItemHost.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_ProductInfo_Model], Content = productInfo.Host.Model });
            productItemHost.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_ProductInfo_SN], Content = productInfo.Host.SN });
            productItemHost.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_ProductInfo_MainVersion], Content = productInfo.Host.FirmwareVersion });
            productItemHost.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_WorkingMedium], Content = GetMediumText(productInfo.Host.Medium) });
            productItemHost.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_ProductInfo_PressureRange], Content = productInfo.Host.ControlPressureRange });
            ProductItemList.Add(productItemHost);

            //Controller
            ProductItem productItemController = new ProductItem();
            productItemController.Title = languageResource[Language.LAN_ProductInfo_ControlUnit];
            productItemController.IconSource = "controlBoard_Icon_DrawingImage";
            productItemController.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_ProductInfo_SN], Content = productInfo.Controller.SN });
            productItemController.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_FirmwareVersion], Content = productInfo.Controller.FirmwareVersion });
            productItemController.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_ProductInfo_HardWareVersion], Content = productInfo.Controller.HardWareVersion });
            // Two empty rows bring the controller card from three rows up to five.
            productItemController.ItemList.Add(new ItemInfo { });
            productItemController.ItemList.Add(new ItemInfo { });
            ProductItemList.Add(productItemController);

            for (int i = 0; i < productInfo.Modules.Count; i++)
            {
                ProductItem productItem = new ProductItem();
                string moduleName = string.Empty;
                // PMType is compared as an int. An unmatched type leaves the module name empty and
                // the IconSource at its empty default.
                switch ((int)productInfo.Modules[i].PMType)
                {
                    case 1:
                        moduleName = languageResource[Language.LAN_Pressure];
                        productItem.IconSource = "intModule_Range_DrawingImage";
                        break;
                    case 2: 
                        // Type 2 is named by board type, high pressure on Gas and internal on
                        // Liquid; any other board type leaves it unnamed.
                        if (controllerBoardType == ControllerBoardType.Gas)
                        {
                            moduleName = languageResource[Language.LAN_ProductInfo_HighPressure];
                            productItem.IconSource = "pmhModule_Range_DrawingImage";
                        }
                        else if (controllerBoardType == ControllerBoardType.Liquid)
                        {
                            moduleName = languageResource[Language.LAN_Internal];
                            productItem.IconSource = "intModule_Range_DrawingImage";
                        }
                        break;
                    case 3:
                        moduleName = languageResource[Language.LAN_ProductInfo_LowPressure];
                        productItem.IconSource = "pmlModule_Range_DrawingImage";
                        break;
                    case 4:
                    case 5:
                        moduleName = languageResource[Language.LAN_Extend];
                        productItem.IconSource = "extModule_Range_DrawingImage";
                        break;
                    case 6:
                    case 7:
                        moduleName = languageResource[Language.LAN_AtmosphericPressure];
                        productItem.IconSource = "atmModule_Range_DrawingImage";
                        break;
                    default:
                        break;
                }
                productItem.Title = CombineMultiLanguage(new List<string> { moduleName, languageResource[Language.LAN_Module] });
                productItem.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_ProductInfo_SN], Content = productInfo.Modules[i].SN });
                productItem.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_Version], Content = productInfo.Modules[i].Version });
                // A single range is labelled without a number. Several ranges are numbered from 1,
                // so two ranges give the label followed by 1 and by 2.
                if (productInfo.Modules[i].Ranges.Count == 1)
                {
                    // Accuracy is appended after a comma only when it is not empty.
                    if (string.IsNullOrEmpty(productInfo.Modules[i].Ranges[0].Accuracy))
                        productItem.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_InstrumentRange], Content = productInfo.Modules[i].Ranges[0].RangeText });
                    else
                        productItem.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_InstrumentRange], Content = productInfo.Modules[i].Ranges[0].RangeText + ", " + productInfo.Modules[i].Ranges[0].Accuracy });
                }
                else if (productInfo.Modules[i].Ranges.Count > 1)
                {
                    for (int j = 0; j < productInfo.Modules[i].Ranges.Count; j++)
                    {

                        if (string.IsNullOrEmpty(productInfo.Modules[i].Ranges[j].Accuracy))
                            productItem.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_InstrumentRange] + (j + 1), Content = productInfo.Modules[i].Ranges[j].RangeText });
                        else
                            productItem.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_InstrumentRange] + (j + 1), Content = productInfo.Modules[i].Ranges[j].RangeText + ", " + productInfo.Modules[i].Ranges[j].Accuracy });
                    }
                }
                // Pads the module card to five rows. For example, one range gives 3 rows and 2
                // blanks; with four ranges there are 6 rows, count is -1, and nothing is added.
                int count = 5 - productItem.ItemList.Count;
                for (int j = 0; j < count; j++)
                {
                    productItem.ItemList.Add(new ItemInfo { });
                }
                ProductItemList.Add(productItem);
            }
            // Each electrical module gets three data rows plus two blank rows.
            for (int i = 0; i < productInfo.Electricals.Count; i++)
            {
                ProductItem productItem = new ProductItem();
                productItem.IconSource = "electrical_Range_DrawingImage";
                productItem.Title = languageResource[Language.LAN_ElectricalModule];
                productItem.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_ProductInfo_SN], Content = productInfo.Electricals[i].SN });
                productItem.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_FirmwareVersion], Content = productInfo.Electricals[i].FirmwareVersion });
                productItem.ItemList.Add(new ItemInfo { Name = languageResource[Language.LAN_ProductInfo_HardWareVersion], Content = productInfo.Electricals[i].HardWareVersion });
                productItem.ItemList.Add(new ItemInfo { });
                productItem.ItemList.Add(new ItemInfo { });
                ProductItemList.Add(productItem);
            }

            // Every card has at least five rows, so the first and last rows are always different
            // objects.
            for (int i = 0; i < ProductItemList.Count; i++)
            {
                // Only the first row gets rounded top corners. The last row gets zero radius and
                // no divider line, so the card ends without a line below it.
                ProductItemList[i].ItemList[0].StrCornerRadius = "5,5,0,0";
                ProductItemList[i].ItemList[ProductItemList[i].ItemList.Count - 1].StrCornerRadius = "0,0,0,0";
                ProductItemList[i].ItemList[ProductItemList[i].ItemList.Count - 1].IsShowSplitOffline = false;
            }

        }

        /// <summary>
        /// Maps the medium to its localized name; any value other than Gas, Water or Oil gives an
        /// empty string.
        /// </summary>
        private string GetMediumText(IXVOTRA.Common.Enum.PressureMedium pressureMedium)
        {
            string mediumText = string.Empty;
            LanguageResource languageResource = LanguageHelper.LanguageResource;
            switch (pressureMedium)
            {
                case IXVOTRA.Common.Enum.PressureMedium.Gas:
                    mediumText = languageResource[Language.LAN_Gas];
                    break;
                case IXVOTRA.Common.Enum.PressureMedium.Water:
                    mediumText = languageResource[Language.LAN_Water];
                    break;
                case IXVOTRA.Common.Enum.PressureMedium.Oil:
                    mediumText = languageResource[Language.LAN_Oil];
                    break;
                default:
                    break;
            }

            return mediumText;
        }
        private void RefreshShowData()
        {
            List<ProductItem> productItemList = new List<ProductItem>();
            // Page p covers indices from (p-1)*size up to but not including p*size. For example,
            // page 2 at 2 per page shows cards 2 and 3.
            int startIndex = (PagingConfig.PageNumber - 1) * PagingConfig.ItemsCountPerPage;
            int endIndex = PagingConfig.PageNumber * PagingConfig.ItemsCountPerPage;
            // Indices outside the list are never reached, so a last page with fewer cards simply
            // shows fewer.
            for (int i = 0; i < ProductItemList.Count; i++)
            {
                if (startIndex <= i && i < endIndex)
                {
                    productItemList.Add(ProductItemList[i]);
                }
            }
            ShowDatas = new ObservableCollection<ProductItem>(productItemList);

        }
        /// <summary>
        /// Going back from page 1 wraps to the last page, and any later page steps back by one.
        /// </summary>
        private void SlideFlipUp()
        {
            if (PagingConfig.PageNumber == 1)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
                RefreshShowData();
            }
            else if(PagingConfig.PageNumber > 1)
            {
                PagingConfig.PageNumber -= 1;
                RefreshShowData();
            }
        }

        /// <summary>
        /// Going forward from the last page wraps to page 1; otherwise it steps forward by one.
        /// </summary>
        private void SlideFlipDown()
        {
            if (PagingConfig.PageNumber == PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = 1;
                RefreshShowData();
            }
            else if (PagingConfig.PageNumber < PagingConfig.PageCount)
            {
                PagingConfig.PageNumber += 1;
                RefreshShowData();
            }
        }

    }

    #region 单条产品信息
    /// <summary>
    /// 单条产品信息
    /// </summary>
    public class ProductItem : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        /// <summary>
        /// Heading of the card, built from localized strings.
        /// </summary>
        private string _Title = string.Empty;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }
        /// <summary>
        /// Image name for the card's icon; it stays empty when AnalysisProductInfo finds no match.
        /// </summary>
        private string _IconSource = string.Empty;

        /// <summary>
        /// 图标地址
        /// </summary>
        public string IconSource
        {
            get { return _IconSource; }
            set { SetProperty(ref _IconSource, value); }
        }
        /// <summary>
        /// Starts as an empty collection, so rows can be added right after construction without
        /// setting the list.
        /// </summary>
        private ObservableCollection<ItemInfo> _ItemList = new ObservableCollection<ItemInfo>();
        /// <summary>
        /// 产品信息列表
        /// </summary>
        public ObservableCollection<ItemInfo> ItemList
        {
            get { return _ItemList; }
            set { SetProperty(ref _ItemList, value); }
        }

    }

    /// <summary>
    /// 产品条目信息
    /// </summary>
    public class ItemInfo : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        /// <summary>
        /// Row label; blank padding rows keep the empty default.
        /// </summary>
        private string _Name = string.Empty;
        
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { SetProperty(ref _Name, value); }
        }

        /// <summary>
        /// Row value, such as a serial number or a range text with its accuracy.
        /// </summary>
        private string _Content = string.Empty;
        /// <summary>
        /// 内容
        /// </summary>
        public string Content
        {
            get { return _Content; }
            set { SetProperty(ref _Content, value); }
        }
        /// <summary>
        /// Corner radius as a comma list of four numbers, such as "5,5,0,0"; AnalysisProductInfo
        /// sets it only on the first and last rows.
        /// </summary>
        private string _StrCornerRadius = string.Empty;

        /// <summary>
        /// 圆角数值
        /// </summary>
        public string StrCornerRadius
        {
            get { return _StrCornerRadius; }
            set { SetProperty(ref _StrCornerRadius, value); }
        }
        /// <summary>
        /// Starts as true, so every row shows its divider except the last row of each card, which
        /// AnalysisProductInfo turns off.
        /// </summary>
        private bool _IsShowSplitOffline = true;

        /// <summary>
        /// 是否显示间隔线
        /// </summary>
        public bool IsShowSplitOffline
        {
            get { return _IsShowSplitOffline; }
            set { SetProperty(ref _IsShowSplitOffline, value); }
        }
    }
   
    #endregion

    #endregion

}
