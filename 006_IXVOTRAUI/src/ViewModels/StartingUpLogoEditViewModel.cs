/*
 * Backs the start-up logo picker. On construction it reads the device's logo names and current
 * logo, loads one image per name from the configured logo folder, and marks the current logo as
 * checked. SelectLogoCommand sends the chosen name to the device and checks the matching entry
 * only when the device accepts it; a failure shows the Save/Failed message. The list is built
 * once.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// [启动图标]编辑界面视图模型
    /// </summary>
    public class StartingUpLogoEditViewModel : WindowViewModelBase
    {
        /// <summary>
        /// 参数配置
        /// </summary>
        public ControlParameters ControlParameters
        {
            get => _ControlParameters;
            set => SetProperty(ref _ControlParameters, value);
        }
        /// <summary>
        /// A separate ControlParameters instance, used here only for the logo fields.
        /// </summary>
        private ControlParameters _ControlParameters = new ControlParameters();
        /// <summary>
        /// 选择logo命令
        /// </summary>
        public IRelayCommand<string> SelectLogoCommand { get; private set; }

        /// <summary>
        /// [启动图标]编辑界面视图模型 构造函数
        /// </summary>
        public StartingUpLogoEditViewModel()
        {
            SelectLogoCommand = new RelayCommand<string>(SelectLogo);
            GetControlParameterInfo();
        }
        /// <summary>
        /// 获取仪器参数配置信息
        /// </summary>
        private void GetControlParameterInfo()
        {
            // MftParameterSetting may be null; the current name then falls back to empty and no
            // entries are built.
            var paramInfo = ControllerAPI.GetParameterSetting().MftParameterSetting;
            ControlParameters.CurrentLogoName = paramInfo?.CurrentLogoName ?? string.Empty;
            if (paramInfo?.LogoNames != null)
            {
                string dir = ConfigDefine.Path_resources_logo;
                string suffix = ConfigDefine.LogoFileSuffix;
                for (int i = 0; i < paramInfo.LogoNames.Count; i++)
                {
                    LogoParamInfo info = new LogoParamInfo();
                    info.Name = paramInfo.LogoNames[i];
                    // Each image path is the logo folder joined with the name plus the configured
                    // suffix.
                    string path = Path.Combine(dir, info.Name + suffix);
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    // OnLoad makes EndInit read the whole image into memory, so the file is not
                    // held open afterwards.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.UriSource = new Uri(path);
                    image.EndInit();
                    info.Image = image;
                    // Exact, case-sensitive comparison, so only a name identical to the current
                    // logo is checked.
                    info.IsChecked = string.Equals(info.Name, ControlParameters.CurrentLogoName);
                    ControlParameters.LogoInfoList.Add(info);
                }
            }
        }

        /// <summary>
        /// 选择logo
        /// </summary>
        /// <param name="logo"></param>
        private void SelectLogo(string? logo)
        {
            // The device is told first, and only the matching entry is set checked; the other
            // entries are not changed here. A name with no matching entry changes nothing locally.
            if (SystemAPI.SetBgLogo(logo))
            {
                LogoParamInfo? info = ControlParameters.LogoInfoList.FirstOrDefault(o => string.Equals(o.Name, logo));
                if (info != null)
                {
                    info.IsChecked = true;
                }
            }
            else
            {
                LanguageResource resource = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new List<string>()
                    {
                        resource["LAN_Save"],
                        resource["LAN_Failed"]
                    }));
                dialog.ShowDialog();
            }
        }
    }
}
