/*
 * Upgrade gathers versions, types and serial numbers from SystemAPI.GetProductInfo, plus the
 * theme, the language and the liquid-control flag. It stores them on the shared UpgradeConfig
 * instance and passes config.ToString() as the updater's arguments. Missing product info, or a
 * failure to start the process, shows the same upgrade-failed dialog. Nothing waits for the
 * updater once it has started.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// Starts the updater from the unzipped package with the installed versions of the host,
    /// controller, pressure modules and electrical modules, so it can offer what is newer.
    /// </summary>
    public class FirmWareUpgradeViewModel : WindowViewModelBase
    {
        public ICommand UpgradeCommand { get; private set; }

        public FirmWareUpgradeViewModel()
        {
            UpgradeCommand = new RelayCommand(Upgrade);
        }

        private void Upgrade()
        {
            LanguageResource language = LanguageHelper.LanguageResource;
            NngProductInfo productInfo = SystemAPI.GetProductInfo();
            // A null result returns before UpgradeConfig is touched, so the shared instance keeps
            // its earlier values.
            if (productInfo == null)
            {
                new InformationDialog(language["LAN_Tip"], language["LAN_UpgradeFailed"], false).ShowDialog();
                return;
            }

            UpgradeConfig config = UpgradeConfig.Instance;
            config.HostApp = productInfo.Host.FirmwareVersion;
            config.ControllerHardware = productInfo.Controller.HardWareVersion;
            config.Controller = productInfo.Controller.FirmwareVersion;
            config.Theme = UserConfig.Instance.Theme.ToString();
            config.Language = UserConfig.Instance.CurrentCulture;
            config.IsLiquidControl = ControllerAPI.IsLiquidControl.ToString();
            // One comma-separated entry per module, in the same order in every list.
            config.ModuleVersion = string.Join(",", productInfo.Modules.Select(m => m.Version));
            config.ModuleType = string.Join(",", productInfo.Modules.Select(m => m.PMType.ToString()));
            config.ModuleSN = string.Join(",", productInfo.Modules.Select(m => m.SN));
            // The electrical-module lists follow the same rule; an empty Modules or Electricals
            // collection yields an empty string.
            config.EM_FirmwareVersion = string.Join(",", productInfo.Electricals.Select(e => e.FirmwareVersion));
            config.EM_HardwareVersion = string.Join(",", productInfo.Electricals.Select(e => e.HardWareVersion));
            config.EM_SN = string.Join(",", productInfo.Electricals.Select(e => e.SN));
            config.EM_PortName = string.Join(",", productInfo.Electricals.Select(e => e.PortName));

            try
            {
                string folder = SystemConfig.Instance.UserUpgradePackage;
                // The executable is the package folder joined with
                // IXVOTRA.Updater\IXVOTRA.Updater.exe, and it runs with that package folder as its
                // working directory.
                Process.Start(new ProcessStartInfo(Path.Combine(folder, "IXVOTRA.Updater", "IXVOTRA.Updater.exe"), config.ToString())
                {
                    UseShellExecute = false,
                    WorkingDirectory = folder,
                });
            }
            catch (Exception)
            {
                // Process.Start throws when the file is missing or cannot be run, and that lands
                // here.
                new InformationDialog(language["LAN_Tip"], language["LAN_UpgradeFailed"], false).ShowDialog();
            }
        }
    }
}
