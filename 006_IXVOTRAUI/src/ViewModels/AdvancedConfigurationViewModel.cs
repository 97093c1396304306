/*
 * Builds a list of advanced setting tiles that depends on the role, shows it one page at a time,
 * and opens a window for the tile the user clicks. The constructor stores the role and builds the
 * list with InitDatas. It then creates the PagingConfig with a page-change callback, and
 * RefreshData copies the list into AllDatas, computes the page count and fills ShowDatas. Both
 * flip commands move PageNumber with wrap-around and rebuild ShowDatas from AllDatas. Click
 * dispatches on the tile's SettingPageCommand, mostly to a window opened with ShowDialog, so the
 * call returns only after that window closes.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using IXVOTRA.CloudClient;
using IXVOTRA.Common.Enum;
using IXVOTRA.ConfigCenter;
using IXVOTRA.NngClient;
using IXVOTRA.NngComm;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using ZXing;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// Keeps the full list in AllDatas and the current page's slice in ShowDatas; page changes
    /// rebuild only ShowDatas.
    /// </summary>
    public class AdvancedConfigurationViewModel : MasterStyle.WindowViewModelBase
    {
        /// <summary>
        /// 分页配置
        /// </summary>
        private PagingConfig _PagingConfig;
        /// <summary>
        /// Carries PageNumber, PageCount and ItemsCountPerPage. PageCount is written only by
        /// RefreshData, while PageNumber is changed by RefreshData, the flip commands and the
        /// callback given in the constructor.
        /// </summary>
        public PagingConfig PagingConfig
        {
            get => _PagingConfig;
            set
            {
                SetProperty(ref _PagingConfig, value);
            }
        }


        private ObservableCollection<ShowSetting> _AllDatas;
        /// <summary>
        /// Full set of tiles for the role; replaced as a whole in RefreshData and read by
        /// RefreshShowDataList to cut out the current page.
        /// </summary>
        public ObservableCollection<ShowSetting> AllDatas
        {
            get => _AllDatas;
            set
            {
                SetProperty(ref _AllDatas, value);
            }
        }

        private ObservableCollection<ShowSetting> _ShowDatas;
        /// <summary>
        /// Tiles of the current page only; RefreshShowDataList replaces it with a new collection
        /// through this setter rather than editing the existing one.
        /// </summary>
        public ObservableCollection<ShowSetting> ShowDatas
        {
            get => _ShowDatas;
            set
            {
                SetProperty(ref _ShowDatas, value);
            }
        }
        /// <summary>
        /// 点击命令
        /// </summary>
        public ICommand ClickCommand { get; private set; }
        /// <summary>
        /// 向前翻页命令
        /// </summary>
        public ICommand SlideFlipUpCommand { get; private set; }
        /// <summary>
        /// 向后翻页命令
        /// </summary>
        public ICommand SlideFlipDownCommand { get; private set; }
        /// <summary>
        /// Holds Terminal until the constructor overwrites it. InitDatas has no case for Terminal,
        /// so that role, like any role without a case, yields an empty list.
        /// </summary>
        public PasswordRole _Role = PasswordRole.Terminal;
        public AdvancedConfigurationViewModel(PasswordRole role)
        {
            ClickCommand = new RelayCommand<ShowSetting>(Click);
            SlideFlipUpCommand = new RelayCommand(SlideFlipUp);
            SlideFlipDownCommand = new RelayCommand(SlideFlipDown);
            // Must be set before InitDatas, whose switch reads _Role to choose the entries.
            this._Role = role;
            var showSettings = InitDatas();
            // The callback reads PagingConfig when it runs, not when the lambda is created, so it
            // can refer to the property this statement is assigning. It stores the requested page
            // and rebuilds the visible slice.
            PagingConfig = new(1, 6, (pageIndex) =>
            {
                PagingConfig.PageNumber = pageIndex;
                RefreshShowDataList();

            });
            // Runs only after PagingConfig exists, because RefreshData reads ItemsCountPerPage and
            // writes PageCount and PageNumber on it.
            RefreshData(showSettings);
        }

        /// <summary>
        /// 初始化设置项
        /// </summary>
        /// <returns></returns>
        private List<ShowSetting> InitDatas()
        {
            // Display names come from the language resource, so tile names use the language
            // current at construction.
            var lan = Configuration.LanguageHelper.LanguageResource;
            List<ShowSetting> showSettings = new();
            switch (_Role)
            {
                // The user role gets four entries, without config file edit and product
                // authorization.
                case PasswordRole.User:
                    showSettings = new List<ShowSetting>()
                    {
                        new ShowSetting{ Name=lan["LAN_ConfigurationManagement"],Icon="configurationManagement_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.OpenConfigurationManagement},
                        new ShowSetting{ Name=lan["LAN_ControlParameterEdit"],Icon="paramEdit_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.ControlParameterEdit},
                        new ShowSetting{ Name=lan["LAN_RemoteDesktopSharing"],Icon="remoteDesktopSharing_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.RemoteDesktopSharing},
                        new ShowSetting{ Name=lan["LAN_RemoteAssistance"],Icon="remoteDesktopSharing_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.RemoteAssistance},

                    };
                    break;
                // Engineer and manufacturer get the same six entries. With six per page, they
                // fit on one page.
                case PasswordRole.Engineer:
                    showSettings = new List<ShowSetting>()
                    {
                        new ShowSetting{ Name=lan["LAN_ConfigurationManagement"],Icon="configurationManagement_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.OpenConfigurationManagement},
                        new ShowSetting{ Name=lan["LAN_ControlParameterEdit"],Icon="paramEdit_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.ControlParameterEdit},
                        new ShowSetting{ Name=lan["LAN_ConfigFileEdit"],Icon="configFileEdit_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.ConfigFileEdit},
                        new ShowSetting{ Name=lan["LAN_ProductAuthorizationManagement"],Icon="productAuthorization_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.ConfigAuthorization},
                        new ShowSetting{ Name=lan["LAN_RemoteDesktopSharing"],Icon="remoteDesktopSharing_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.RemoteDesktopSharing},
                        new ShowSetting{ Name=lan["LAN_RemoteAssistance"],Icon="remoteDesktopSharing_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.RemoteAssistance},
                    };
                    break;
                case PasswordRole.Manufacturer:
                    showSettings = new List<ShowSetting>()
                    {
                        new ShowSetting{ Name=lan["LAN_ConfigurationManagement"],Icon="configurationManagement_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.OpenConfigurationManagement},
                        new ShowSetting{ Name=lan["LAN_ControlParameterEdit"],Icon="paramEdit_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.ControlParameterEdit},
                        new ShowSetting{ Name=lan["LAN_ConfigFileEdit"],Icon="configFileEdit_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.ConfigFileEdit},
                        new ShowSetting{ Name=lan["LAN_ProductAuthorizationManagement"],Icon="productAuthorization_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.ConfigAuthorization},
                        new ShowSetting{ Name=lan["LAN_RemoteDesktopSharing"],Icon="remoteDesktopSharing_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.RemoteDesktopSharing},
                        new ShowSetting{ Name=lan["LAN_RemoteAssistance"],Icon="remoteDesktopSharing_Advanced_DrawingImage",SettingPageCommand=SettingPageCommand.RemoteAssistance},
                    };
                    break;
            }
            return showSettings;
        }
        /// <summary>
        /// 向前翻页
        /// </summary>
        private void SlideFlipUp()
        {

            // Wraps from the first page to the last. With PageCount 3, page 1 goes to 3 and page 2
            // goes to 1 by the decrement. With a single page both paths leave page 1, but the
            // slice is still rebuilt.
            if (PagingConfig.PageNumber == 1)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
                RefreshShowDataList();

            }
            else if (PagingConfig.PageNumber > 1)
            {
                PagingConfig.PageNumber--;
                RefreshShowDataList();

            }
        }
        /// <summary>
        /// 向后翻页
        /// </summary>
        private void SlideFlipDown()
        {

            // Mirror of SlideFlipUp: the last page wraps to 1 and any earlier page moves one
            // forward. For an empty list, where RefreshData left PageNumber and PageCount at 0,
            // the first branch sets PageNumber to 1 and the rebuilt page stays empty.
            if (PagingConfig.PageNumber == PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = 1;
                RefreshShowDataList();
            }
            else if (PagingConfig.PageNumber < PagingConfig.PageCount)
            {
                PagingConfig.PageNumber++;
                RefreshShowDataList();
            }
        }
        /// <summary>
        /// 更新显示集合
        /// </summary>
        private void RefreshShowDataList()
        {
            List<ShowSetting> showDatas = new List<ShowSetting>();
            // Half-open index range of the page. Page 2 with 6 per page gives start 6 and end 12,
            // so items 6 to 11 are taken; a shorter last page simply stops at AllDatas.Count.
            var startIndex = (PagingConfig.PageNumber - 1) * PagingConfig.ItemsCountPerPage;
            var endIndex = PagingConfig.PageNumber * PagingConfig.ItemsCountPerPage;

            for (int i = 0; i < AllDatas.Count; i++)
            {
                if (startIndex <= i && i < endIndex)
                {
                    showDatas.Add(AllDatas[i]);
                }
            }


            ShowDatas = new ObservableCollection<ShowSetting>(showDatas);
        }
        /// <summary>
        /// 刷新界面数据
        /// </summary>
        private void RefreshData(List<ShowSetting> showSettings)
        {

            AllDatas = new ObservableCollection<ShowSetting>(showSettings);
            //总页数
            this.PagingConfig.PageCount = (int)Math.Ceiling((Double)AllDatas.Count / (Double)PagingConfig.ItemsCountPerPage);
            // Pulls the current page back into range when the list has fewer pages. With an empty
            // list this sets PageNumber to 0, and RefreshShowDataList then yields an empty page.
            if (this.PagingConfig.PageNumber > this.PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
            }
            //设置当前显示的数据
            RefreshShowDataList();

        }
        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="obj"></param>
        private void Click(ShowSetting obj)
        {
            // The command parameter must be a non-null ShowSetting, since its SettingPageCommand
            // is read directly; values without a case fall to default and do nothing.
            switch (obj.SettingPageCommand)
            {
                case SettingPageCommand.UnitCollectionConfig:
                    var win_a = new UnitCollectionConfigWindow();
                    win_a.ShowDialog();
                    break;
                case SettingPageCommand.BasicInfoEdit:
                    var win_c = new BasicInfomationWindow();
                    win_c.ShowDialog();
                    break;
                case SettingPageCommand.ControlParameterEdit:

                    //按角色查看权限
                    var win_d = new ControlParameterEditWindow(this._Role);
                    win_d.ShowDialog();
                    break;
                case SettingPageCommand.ConfigFileEdit:
                    ConfigFileEdit();
                    break;
                case SettingPageCommand.ConfigAuthorization:
                    var win_g = new AuthorizationEditWindow();
                    win_g.ShowDialog();
                    break;
                case SettingPageCommand.ScreenTest:
                    ScreenCheckAPI.StartUpScreenCheck();

                    break;
                case SettingPageCommand.OpenConfigurationManagement:
                    OpenConfigurationManagement();
                    break;
                case SettingPageCommand.RemoteDesktopSharing:
                    OpenRemoteDesktopSharing();
                    break;
                case SettingPageCommand.RemoteAssistance:
                    OpenRemoteAssistance();
                    break;
                default:
                    break;
            }
        }

        private void ConfigFileEdit()
        {
            // Opens the browse window on the current configuration with the role passed through,
            // titled with the same localized text as the tile.
            ConfigBrowseWindow win = new(new ConfigBrowseViewModel(_Role, ConfigType.CurrentConfig))
            {
                Title = Configuration.LanguageHelper.LanguageResource["LAN_ConfigFileEdit"]
            };
            win.ShowDialog();
        }

        private void OpenConfigurationManagement()
        {
            // The role is passed on, as it is for ControlParameterEditWindow.
            ConfigurationManagementWindow win = new (_Role);
            win.ShowDialog();
        }

        private void OpenRemoteDesktopSharing()
        {
            RemoteDesktopSharingWindow win = new();
            win.ShowDialog();
        }

        private void OpenRemoteAssistance()
        {
            RemoteAssistanceWindow win = new ();
            win.ShowDialog();
        }
    }
}
