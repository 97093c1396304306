/*
 * Drives the personalization menu: a list of tiles for date and time, display, sound, language and
 * system unit, each carrying a SettingPageCommand. Click maps a tile's command to a method that
 * opens the matching window modally. After the date-time and sound windows the tiles are always
 * rebuilt; after the language window, only when it returns true. RefreshShowContent rebuilds the
 * tiles from the current language resources. It is also wired as the theme refresh action and runs
 * after the control center, so tile names follow language changes. The velocity and temperature
 * unit methods fill a unit picker from ModuleAPI and write back only a changed selection.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IconPacks;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Models;
using IXVOTRA.UI.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;


namespace IXVOTRA.UI.ViewModels
{
    public class PersonalizationViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Tile list bound by the view. It is replaced as a whole on refresh rather than edited.
        /// </summary>
        private List<ShowSetting>? _SystemShowSettings;
        public List<ShowSetting>? SystemShowSettings
        {
            get => _SystemShowSettings;
            set => SetProperty(ref _SystemShowSettings, value);
        }

        public ICommand ClickCommand { private set; get; }
        public PersonalizationViewModel()
        {
            ClickCommand = new RelayCommand<ShowSetting>(Click);
            // Hands RefreshTheme to the base class's RefreshThemeAction so a theme change can
            // rebuild the tiles.
            RefreshThemeAction = RefreshTheme;
            RefreshShowContent();
        }

        private void Click(ShowSetting obj)
        {
            // Commands without a case here are ignored.
            switch (obj.SettingPageCommand)
            {
                case SettingPageCommand.OpenDateTime:
                    OpenDateTime();
                    break;
                case SettingPageCommand.Display:
                    OpenDisplay();
                    break;
                case SettingPageCommand.OpenSound:
                    OpenSound();
                    break;
                case SettingPageCommand.OpenLanguage:
                    OpenLanguage();
                    break;
                case SettingPageCommand.SystemUnit:
                    OpenSystemUnit();
                    break;
            }
        }

        void OpenCustomPressureUnit()
        {
            // Opens the custom unit editor modally; its result is not used.
            CustomUnitWindow window = new CustomUnitWindow();
            bool? dialogResult = window.ShowDialog();
        }

        /// <summary>
        /// 流速单位
        /// </summary>
        void OpenVelocityUnit()
        {
            // A null reply means no picker is shown.
            var units = ModuleAPI.GetRateUnits();
            if (units != null)
            {
                SelectUnitWindow window = new SelectUnitWindow("");
                // The picker's view model is reached through the window. The cast assumes the
                // window hosts a SelectUnitViewModel.
                SelectUnitViewModel model = window._ViewModel as SelectUnitViewModel;

                List<UnitDataInfo> infos = new List<UnitDataInfo>();
                // Each unit becomes one row, checked when its id equals the currently selected
                // unit id.
                for (int i = 0; i < units.Units.Count; i++)
                {
                    infos.Add(new UnitDataInfo()
                    {
                        Id = units.Units[i].Id,
                        Unit = units.Units[i].Name,
                        IsChecked = units.SelectedUnitId == units.Units[i].Id,
                        IsEnabled = units.Units[i].Enable,
                        IsCustom = units.Units[i].IsCustomized,
                        Color = model.GetUnitColor(units.Units[i].IsCustomized),
                    });
                }

                // Hides the custom unit and paging buttons, so the picker offers only the listed
                // units.
                model.IsShowCustomUnitButton = false;
                model.IsShowPagingButton = false;
                model.ShowDatas = new ObservableCollection<UnitDataInfo>(infos);

                bool dialogResult = (bool)window.ShowDialog();
                if (dialogResult)
                {
                    //部分处理余上层，部分在弹窗设置，返回true，处理上层，
                    int selectId = model.SelectUnitID;
                    // Picking the unit that is already active makes no API call.
                    if (selectId == units.SelectedUnitId)
                    {
                        return;
                    }

                    // The id is sent as a string. A failed write only shows a dialog.
                    var result = ModuleAPI.SetRateUnits(selectId.ToString());
                    if (!result)
                    {
                        InformationDialog dialog = new InformationDialog(LanguageHelper.LanguageResource["LAN_Tip"], CombineMultiLanguage(new() { LanguageHelper.LanguageResource["LAN_Save"], LanguageHelper.LanguageResource["LAN_Failed"] }), true);
                        dialog.ShowDialog();
                    }
                }
            }
        }

        void OpenTemperatureUnit()
        {
            // Same flow as OpenVelocityUnit, using the temperature unit calls.
            var units = ModuleAPI.GetTUnits();
            if (units != null)
            {
                SelectUnitWindow window = new SelectUnitWindow("");
                SelectUnitViewModel model = window._ViewModel as SelectUnitViewModel;
               

                List<UnitDataInfo> infos = new List<UnitDataInfo>();
                for (int i = 0; i < units.Units.Count; i++)
                {
                    infos.Add(new UnitDataInfo()
                    {
                        Id = units.Units[i].Id,
                        Unit = units.Units[i].Name,
                        IsChecked = units.SelectedUnitId == units.Units[i].Id,
                        IsEnabled = units.Units[i].Enable,
                        IsCustom = units.Units[i].IsCustomized,
                        Color = model.GetUnitColor(units.Units[i].IsCustomized),
                    });
                }

                model.IsShowCustomUnitButton = false;
                model.IsShowPagingButton = false;
                model.ShowDatas = new ObservableCollection<UnitDataInfo>(infos);

                bool dialogResult = (bool)window.ShowDialog();
                if (dialogResult)
                {
                    //部分处理余上层，部分在弹窗设置，返回true，处理上层，
                    int selectId = model.SelectUnitID;
                    if (selectId == units.SelectedUnitId)
                    {
                        return;
                    }

                    var result = ModuleAPI.SetTUnits(selectId.ToString());
                    if (!result)
                    {
                        InformationDialog dialog = new InformationDialog(LanguageHelper.LanguageResource["LAN_Tip"], CombineMultiLanguage(new() { LanguageHelper.LanguageResource["LAN_Save"], LanguageHelper.LanguageResource["LAN_Failed"] }), true);
                        dialog.ShowDialog();
                    }
                }
            }
        }

        void OpenDateTime()
        {
            SystemTimeSettingWindow window = new SystemTimeSettingWindow();
            bool? dialogResult = window.ShowDialog();
            // The tiles are rebuilt whatever the dialog returned.
            RefreshShowContent();
        }
        void OpenDisplay()
        {
            DisplayWindow window = new DisplayWindow();
            // No refresh of the tiles follows this window.
            window.ShowDialog();
        }
        void  OpenSound()
        {
            VoiceWindow window = new VoiceWindow();
            bool? dialogResult = window.ShowDialog();
            RefreshShowContent();
        }
        void OpenLanguage()
        {
            LanguageWindow window = new LanguageWindow();
            bool? result=window.ShowDialog();
            // Only a true result rebuilds the tiles, so their names pick up a newly applied
            // language.
            if(result.HasValue&& result.Value)
            {
                RefreshShowContent();
            }
        }

        void OpenSystemUnit()
        { 
            SystemUnitWindow window=new SystemUnitWindow();
            window.ShowDialog();
        }

        private void RefreshShowContent()
        {
            // Names are read from the language resource at call time, which is why this method
            // runs again after language or theme changes.
            var language = LanguageHelper.LanguageResource;

            List<ShowSetting> tempList = new()
            {  
                new ShowSetting()
                {
                    // The date tile combines two resource strings into one name.
                    Name = CombineMultiLanguage(new List<string>(){ language["LAN_Date"], language["LAN_Time"]}),
                    Icon = "date_SysSet_DrawingImage",
                    SettingPageCommand = SettingPageCommand.OpenDateTime,
                },
                new ShowSetting()
                {
                    Name = language["LAN_Display"],
                    Icon = "personalization_display_DrawingImage",
                    SettingPageCommand = SettingPageCommand.Display,
                },
                new ShowSetting()
                {
                    Name = language["LAN_Sound"],
                    Icon = "sound_SysSet_DrawingImage",
                    SettingPageCommand = SettingPageCommand.OpenSound,
                },
                new ShowSetting()
                {
                    Name = language["LAN_Language"],
                    Icon ="language_SysSet_DrawingImage",
                    SettingPageCommand = SettingPageCommand.OpenLanguage,
                }
            };
            tempList.Add(new ShowSetting()
            {
                Name = language["LAN_SystemUnit"],
                Icon = "systemUnit_SysSet_DrawingImage",
                SettingPageCommand = SettingPageCommand.SystemUnit,
            });

            // Assigning a new list raises the property change, so the view rebinds even when the
            // tiles are unchanged.
            SystemShowSettings= new List<ShowSetting>(tempList);
        }

        void RefreshTheme()
        {
            RefreshShowContent();
        }

        public override void ControlCenter()
        {
            base.ControlCenter();
            // Rebuilds the tiles after the base control center handling returns.
            RefreshShowContent();
        }
    }
}
