/*
 * Builds the list of application tiles from the app list that SystemAPI returns, and opens the
 * matching modal window when a tile is clicked. RefreshShowContent turns each recognized AppName
 * into a ShowSetting with a localized name, an icon resource key, a page command and a sort
 * number. It then publishes the list ordered by that number. The constructor, the theme callback
 * and the return from each application dialog and the control center all call RefreshShowContent
 * again, so the tiles and their language match any change made while a dialog was open.
 */
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using IXVOTRA.UI.Views.Backup;
using System.Collections.Generic;
using System.Windows.Input;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using Configuration;
using System.Windows;
using System.Linq;
using System;
using IXVOTRA.NngClient.API;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 系统应用界面
    /// </summary>
    public class ApplicationViewModel : WindowViewModelBase
    {

        private ApplicationWindow applicationWindow;

        /// <summary>
        /// 系统显示项集合
        /// </summary>
        public List<ShowSetting> SystemShowSettings
        {
            get => _SystemShowSettings;
            // RefreshShowContent always assigns a new list instance, so the reference changes and
            // the bound view is told to reload the whole collection.
            set => SetProperty(ref _SystemShowSettings, value);
        }


        /// <summary>
        /// Starts empty so bindings see a non-null collection before the first refresh, and stays
        /// empty if the API yields no recognized apps.
        /// </summary>
        private List<ShowSetting> _SystemShowSettings = new List<ShowSetting>();
        /// <summary>
        /// 选中数据项
        /// </summary>
        public ICommand ClickCommand { get; private set; }



        public ApplicationViewModel(ApplicationWindow window)
        {
            applicationWindow = window;

            // The clicked item's ShowSetting arrives as the command parameter; Click reads its
            // SettingPageCommand, so it expects a non-null item.
            ClickCommand = new RelayCommand<ShowSetting>(Click);

            //全局刷新主题
            RefreshThemeAction = RefreshTheme;

            // Filled once at construction so the tiles are present when the window first shows.
            RefreshShowContent();
        }


        /// <summary>
        /// 应用点击事件
        /// </summary>
        /// <param name="obj"></param>
        private void Click(ShowSetting obj)
        {
            // Any command without a case here falls to default, and the click does nothing.
            switch (obj.SettingPageCommand)
            {
                case SettingPageCommand.OpenAutoStepTest:
                    OpenAutoStepTest();
                    break;
                case SettingPageCommand.OpenPressureSwitchTest:
                    OpenPressureSwitchTest();
                    break;
                case SettingPageCommand.OpenPressureUnitConversion:
                    OpenPressureUnitConversion();
                    break;

                case SettingPageCommand.OpenPressureLeakTest:
                    OpenPressureLeakTest();
                    break;
                case SettingPageCommand.OpenCompositeErrorCalculation:
                    OpenCompositeErrorCalculation();
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// 打开自动阶梯
        /// </summary>
        private void OpenAutoStepTest()
        {
            AutoStepWindow window = new AutoStepWindow();
            // ShowDialog blocks until the window closes, so the refresh below runs only after the
            // user leaves the application.
            window.ShowDialog();
            RefreshShowContent();
        }
        /// <summary>
        /// 打开压力开关
        /// </summary>
        private void OpenPressureSwitchTest()
        {
            PressureSwitchWindow window = new PressureSwitchWindow();
            window.ShowDialog();
            RefreshShowContent();
        }
        /// <summary>
        /// 打开气密性测试
        /// </summary>
        private void OpenPressureLeakTest()
        {
            PressureLeakWindow window = new PressureLeakWindow();
            window.ShowDialog();
            RefreshShowContent();
        }

        private void OpenPressureUnitConversion()
        {
            PressureUnitConversionWindow window = new PressureUnitConversionWindow();
            window.ShowDialog();
            RefreshShowContent();
        }
        /// <summary>
        /// 打开综合误差计算
        /// </summary>
        private void OpenCompositeErrorCalculation()
        {
            CompositeErrorCalculationWindow window = new CompositeErrorCalculationWindow();
            window.ShowDialog();
            RefreshShowContent();
        }
        /// <summary>
        ///刷新展示的应用
        /// </summary>
        private void RefreshShowContent()
        {
            // The language resource is read on each refresh, so names follow a language switch
            // made in a dialog.
            LanguageResource language = Configuration.LanguageHelper.LanguageResource;
            // The order of this list does not matter; the tiles are sorted by CommandParameter
            // below.
            List<AppName> appNames = SystemAPI.GetAppList();
            List<ShowSetting> showSettings = new List<ShowSetting>();
            for (int i = 0; i < appNames.Count; i++)
            {
                ShowSetting setting = new ShowSetting();
                switch (appNames[i])
                {
                    case AppName.PressureUnitConversion:
                        setting.Name = language["LAN_PressureUnitConversion"];
                        setting.Icon = "pressureUnitConversion_Application_DrawingImage";
                        setting.SettingPageCommand = SettingPageCommand.OpenPressureUnitConversion;
                        // CommandParameter serves only as the display order here: conversion 1,
                        // leak 2, switch 3, auto step 4, composite error 5.
                        setting.CommandParameter = 1;
                        break;
                    case AppName.PressureSwitch:
                        setting.Name = language["LAN_PressureSwitchTest"];
                        setting.Icon = "Application_PressureSwitchTest_DrawingImage";
                        setting.SettingPageCommand = SettingPageCommand.OpenPressureSwitchTest;
                        setting.CommandParameter = 3;
                        break;
                    case AppName.PressureLeak:
                        setting.Name = language["LAN_PressureLeakTest"];
                        setting.Icon = "Application_PressureLeakTest_DrawingImage";
                        setting.SettingPageCommand = SettingPageCommand.OpenPressureLeakTest;
                        setting.CommandParameter = 2;
                        break;
                    case AppName.AutoStep:
                        setting.Name = language["LAN_AutoStepTest"];
                        setting.Icon = "autoStepTest_Application_DrawingImage";
                        setting.SettingPageCommand = SettingPageCommand.OpenAutoStepTest;
                        setting.CommandParameter = 4;
                        break;
                    case AppName.CompositeErrorCalculation:
                        setting.Name = language["LAN_CompositeErrorCalculation"];
                        setting.Icon = "compositeErrorCalculation_Application_DrawingImage";
                        setting.SettingPageCommand = SettingPageCommand.OpenCompositeErrorCalculation;
                        setting.CommandParameter = 5;
                        break;
                    default:
                        // Unrecognized AppName values skip the Add below, so no blank tile
                        // appears.
                        continue;
                }
                showSettings.Add(setting);
            }
            // With no recognized apps, the previous list is kept, not cleared. Example: the API
            // returns AutoStep and PressureUnitConversion; these get 4 and 1, so conversion shows
            // first.
            if (showSettings.Count > 0)
                SystemShowSettings = new List<ShowSetting>(showSettings.OrderBy(o => Convert.ToInt32(o.CommandParameter)));
        }


        /// <summary>
        /// 刷新主题
        /// </summary>
        private void RefreshTheme()
        {
            // A theme change only rebuilds the tiles, which re-reads the localized names.
            RefreshShowContent();
        }

        public override void ControlCenter()
        {
            // The key tone plays before the dialog opens, and only when the user setting enables
            // it.
            if (UserConfig.Instance.IsEnableButtonTone)
                SoundHelper.PlayKeyTone();
            ControlCenterWindow window = new(); window.ShowDialog();

            // Rebuild after the control center closes, since settings changed there may affect
            // names or the app list.
            RefreshShowContent();
        }

        public override void SystemSettings()
        {
            // Unlike the other openers, this dialog is not followed by a tile refresh.
            SystemSettingWindow window = new();
            var result = window.ShowDialog();
            if (result != null && (bool)result)
            {
            }
        }
    }
}
