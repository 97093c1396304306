/*
 * Drives the top-level system settings menu and defines ShowSetting, the menu entry type shared by
 * the settings view models. RefreshShowContent builds eight entries. Click maps an entry's command
 * to one of eight Open* methods, each showing a modal window. After every modal window closes,
 * including the control centre, the list is rebuilt so entry names are re-read from the current
 * language resources. Theme changes trigger the same rebuild through RefreshThemeAction.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;

namespace IXVOTRA.UI.ViewModels
{
    public class SystemSettingViewModel : WindowViewModelBase
    {
        private List<ShowSetting> _SystemShowSettings;
        public List<ShowSetting> SystemShowSettings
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
        /// 按键单击命令
        /// </summary>
        public ICommand ClickCommand { get; private set; }

        /// <summary>
        /// Window passed in by the caller and stored on construction.
        /// </summary>
        private SystemSettingWindow systemSettingWindow;
        public SystemSettingViewModel(SystemSettingWindow window)
        {
            systemSettingWindow = window;
            ClickCommand = new RelayCommand<ShowSetting>(Click);
            // Registered before the first build so theme changes are handled from the start.
            RefreshThemeAction = RefreshTheme;
            RefreshShowContent();
        }

        private void Click(ShowSetting obj)
        {
            // All eight commands built by RefreshShowContent have a case here; any other command
            // is ignored.
            switch (obj.SettingPageCommand)
            {
                case SettingPageCommand.OpenControlSetting:
                    OpenControlSetting();
                    break;
                case SettingPageCommand.OpenMeasureSetting:
                    OpenMeasureSetting();
                    break;
                case SettingPageCommand.OpenCommuncationSetting:
                    OpenCommuncationSetting();
                    break;
                case SettingPageCommand.OpenSystemService:
                    OpenSystemService();
                    break;
                case SettingPageCommand.OpenPersonalization:
                    OpenPersonalization();
                    break;
                case SettingPageCommand.OpenExpansionInterface:
                    OpenExpansionInterface();
                    break;
                case SettingPageCommand.OpenProductInformation:
                    OpenProductInformation();
                    break;
                case SettingPageCommand.OpenMaintenance:
                    OpenMaintenance();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 刷新显示内容
        /// </summary>
        private void RefreshShowContent()
        {

            LanguageResource language = LanguageHelper.LanguageResource;
            // Order here is the order shown on screen. It differs from the order of the switch
            // cases in Click, which does not matter because dispatch is by command value.
            SystemShowSettings = new List<ShowSetting>()
            {
                new ShowSetting(){Name =language[LanguageConstant.LAN_ControlSetting], Icon = "controlSetting_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenControlSetting },
                new ShowSetting(){Name =language[LanguageConstant.LAN_MeasureSetting], Icon = "measureSetting_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMeasureSetting },
                new ShowSetting(){Name =language[LanguageConstant.LAN_Personalization], Icon = "personalization_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenPersonalization },
                new ShowSetting(){Name =language[LanguageConstant.LAN_Service], Icon = "systemService_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenSystemService },
                new ShowSetting(){Name =language[LanguageConstant.LAN_Communcation], Icon = "commSetting_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenCommuncationSetting },
                new ShowSetting(){Name =language[LanguageConstant.LAN_ExpansionInterface], Icon = "expansionInterface_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenExpansionInterface },
                new ShowSetting(){Name =language[LanguageConstant.LAN_Maintenance], Icon = "maintenance_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance },
                new ShowSetting(){Name =language[LanguageConstant.LAN_Information], Icon = "productInfo_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenProductInformation },
            };
        }

        private void RefreshTheme()
        {
            RefreshShowContent();
        }
        /// <summary>
        /// 控制设置界面
        /// </summary>
        private void OpenControlSetting()
        {
            // The same menu entry opens the liquid or gas control window, depending on the
            // controller type at click time.
            if (ControllerAPI.IsLiquidControl)
            {
                ControlSettingWindow view = new ControlSettingWindow();
                view.ShowDialog();
            }
            else
            {
                GasControlSettingWindow gasView = new GasControlSettingWindow();
                gasView.ShowDialog();
            }
            RefreshShowContent();
        }

        /// <summary>
        /// 测量设置界面
        /// </summary>
        private void OpenMeasureSetting()
        {

            // Called with an empty string as its only argument.
            MeasureSettingWindow view = new MeasureSettingWindow("");
            view.ShowDialog();
            RefreshShowContent();
        }

        /// <summary>
        /// 通信设置
        /// </summary>
        private void OpenCommuncationSetting()
        {
            CommSettingWindow view = new CommSettingWindow();
            view.ShowDialog();
            RefreshShowContent();
        }

        /// <summary>
        /// 打开系统服务
        /// </summary>
        private void OpenSystemService()
        {
            SystemServiceWindow view = new SystemServiceWindow();
            view.ShowDialog();
            RefreshShowContent();
        }

      


        /// <summary>
        /// 个性化设置
        /// </summary>
        private void OpenPersonalization()
        {
            PersonalizationWindow view = new PersonalizationWindow();
            view.ShowDialog();
            RefreshShowContent();
        }

        /// <summary>
        /// 打开维护页面
        /// </summary>
        private void OpenMaintenance()
        {
            MaintenanceWindow view = new MaintenanceWindow();
            view.ShowDialog();
            RefreshShowContent();
        }

        /// <summary>
        /// 打开扩展接口
        /// </summary>
        private void OpenExpansionInterface()
        {
            ExpansionInterfaceWindow view = new ExpansionInterfaceWindow();
            view.ShowDialog();
            RefreshShowContent();
        }


        private void OpenProductInformation()
        {
            ProductInfoWindow view = new ProductInfoWindow();
            view.ShowDialog();
            RefreshShowContent();
        }

        




        public override void ControlCenter()
        {
            // Plays the key tone only when it is enabled in the user configuration. This override
            // does not call the base ControlCenter; it opens its own control-centre window
            // instead.
            if (UserConfig.Instance.IsEnableButtonTone) SoundHelper.PlayKeyTone();
            ControlCenterWindow controlCenterWindow = new ControlCenterWindow();
            controlCenterWindow.ShowDialog();
            RefreshShowContent();
        }

      
    }


    /// <summary>
    /// 设置项
    /// </summary>
    public class ShowSetting : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {

        /// <summary>
        /// Each entry starts with its own two-element array, so entries never share a Tag instance
        /// unless one is assigned.
        /// </summary>
        private string[] _Tag = new string[2] { "-1", "0" };
        /// <summary>
        /// 标签
        /// </summary>
        public string[] Tag
        {
            get { return _Tag; }
            set { SetProperty(ref _Tag, value); }
        }

        /// <summary>
        /// 图标
        /// </summary>
        public string Icon { get; set; }

        private string _Name = string.Empty;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { SetProperty(ref _Name, value); }
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetProperty(ref this._IsChecked, value); }
        }


        /// <summary>
        /// 按键命令
        /// </summary>
        public SettingPageCommand SettingPageCommand { get; set; }

        /// <summary>
        /// Never set by the menus in this document.
        /// </summary>
        public object CommandParameter { get; set; }


        public ShowSetting()
        {
        }

    }
}
