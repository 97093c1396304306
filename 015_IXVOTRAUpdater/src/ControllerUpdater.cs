/*
 * Upgrades controller firmware from a chosen file, and separately builds the controller's entry in
 * the shared update list. AnalysisVersion reads the reported firmware and hardware version
 * strings. It asks GetPackage to scan the controller package folder under the configured matching
 * rules, then adds an UpdateItem that pairs the candidates with a new ControllerUpdater. Execute
 * runs later, once UpgradeFilePath has been set. It returns true only when the upgrade call itself
 * reports success; a false result or a thrown error is logged and yields false.
 */
using IXVOTRA.Platform;
using IXVOTRA.Updater.Config;
using IXVOTRA.Updater.Helper;
using Obdalio.Core;
using System;
using Obdalio.Log;
using System.Collections.Generic;
using System.IO;
using Configuration;

namespace IXVOTRA.Updater
{
    /// <summary>
    /// 控制器更新
    /// </summary>
    public class ControllerUpdater : IUpdater
    {
        /// <summary>
        /// 升级文件路径
        /// </summary>
        public string UpgradeFilePath { get; set; } = string.Empty;

        /// <summary>
        /// 升级
        /// </summary>
        /// <param name="updateInfo">信息</param>
        /// <param name="updateProgress">进度 参数1：进度值 参数2：速度</param>
        /// <returns></returns>
        public bool Execute(UpdateInfoDelegate? updateInfo, UpdateProgressDelegate? updateProgress)
        {
            // An unset path means no package was chosen, so nothing is reported or started and
            // false is returned.
            if (string.IsNullOrEmpty(UpgradeFilePath))
                return false;
            
            updateInfo?.Invoke(UpgradeComponentType.Controller, "LAN_UpgradeController", "");
            updateProgress?.Invoke(100.0, 0);

            bool result = false;
            ErrorMessage em = new ErrorMessage();

            // A new upgrader is created for each call and closed in the finally block, whether the
            // upgrade succeeds, fails or throws.
            IUpgrader upgrader = new ControllerUpgrader_CSTLoaderV2();
            try
            {
                // A null updateProgress is replaced by an empty callback, so progress reporting is optional.
                if (upgrader.UpgradeFirmware(UpgradeFilePath, new UpgradeOption(false), (progress, speed) => updateProgress?.Invoke(progress, speed) ?? 0))
                {
                    result = true;
                }
                else
                {
                    result = false;

                    em.ErrorCode = 100;
                    em.Message = "Controller upgrade firmware error.";
                    LogHelper.Error(em.ToString());
                }
            }
            catch (IWareException iex)
            {
                // Exceptions of this type carry their own code, which is logged in place of the
                // generic 100 used for other failures; result stays false in both catch blocks.
                em.ErrorCode = iex.ExceptionCode;
                em.Message = iex.Message;
                LogHelper.Error(em.ToString());
            }
            catch (Exception ex)
            {
                em.ErrorCode = 100;
                em.Message = ex.Message;
                LogHelper.Error(em.ToString());
            }
            finally
            {
                upgrader.Close();
            }

            return result;
        }

        /// <summary>
        /// 解析更新包版本,并根据展示策略保存到静态对象
        /// </summary>
        public static void AnalysisVersion(Dictionary<string, string> args)
        {
            string keyFWV = "Controller";
            string keyHWV = "ControllerHardware";
            // Both keys must be present; if either is missing, no controller item is added at all.
            if (args.TryGetValue(keyFWV, out string? firmwareVersionStr) && args.TryGetValue(keyHWV, out string? hardwareVersionStr))
            {
                ControllerVersionInfo currentVersionInfo = new ControllerVersionInfo()
                {
                    FirmwareVersion = new XVersion(firmwareVersionStr),
                    HardwareVersion = new XHardwareVersion(hardwareVersionStr)
                };

                bool isMatchHardware = UpdateConfig.Instance.ControllerMatchHardware;
                bool isMatchFirmware = UpdateConfig.Instance.ControllerMatchFirmware;
                var packages = GetPackage(UpgradeFirmwareConfig.Instance.UpdateControllerPath, currentVersionInfo, isMatchHardware, isMatchFirmware);

                // The display text puts the firmware version and the hardware version on separate
                // lines.
                string displayStr = firmwareVersionStr + "\r\n" + hardwareVersionStr;
                IUpdater updater = new ControllerUpdater();
                UpdateItem item = new UpdateItem(LanguageHelper.LanguageResource["LAN_ControlPanel"], displayStr, packages, updater);
                UpgradeFirmwareConfig.Instance.updateItems.Add(item);
            }
        }

        /// <summary>
        /// 获取升级包
        /// </summary>
        /// <param name="path">程序包所在的文件夹路径</param>
        /// <param name="currentVersionInfo">控制器版本信息</param>
        /// <param name="isMatchHardware">是否需要硬件匹配</param>
        /// <param name="isMatchFirmware">是否需要固件版本今近更新</param>
        /// <returns>升级包集合</returns>
        private static List<IVersionInfo> GetPackage(string path,
                ControllerVersionInfo currentVersionInfo,
                bool isMatchHardware,
                bool isMatchFirmware)
        {
            // With hardware matching off, every readable package is returned. With it on, only
            // packages with the same hardware version are kept, and with firmware matching also
            // on, only the single newest one. Example: current firmware 1.2 and same-hardware
            // packages 1.3 and 1.5, with both flags on, give a list holding just the 1.5 package;
            // if neither were newer than 1.2, the list would be empty.
            List<IVersionInfo> packageInfos = new List<IVersionInfo>();

            if (!Directory.Exists(path))
                return packageInfos;

            string[] packagePaths = Directory.GetFiles(path);
            if (packagePaths.Length == 0)
                return packageInfos;

            // The search starts from the installed version, so in firmware-matching mode a package
            // must be strictly newer than the running firmware to be chosen; equal or older
            // packages are dropped.
            ControllerVersionInfo maxVersionInfo = currentVersionInfo;
            bool hasNewFirmware = false;
            foreach (var packagePath in packagePaths)
            {
                // Files whose version cannot be read yield null and are skipped, so unrelated
                // files in the folder never reach the list.
                ControllerVersionInfo? versionInfo = CommonHelper.GetVersionFromFile(packagePath);
                if (versionInfo == null)
                {
                    continue;
                }
                versionInfo.Path = packagePath;

                // With hardware matching off, the firmware flag is not consulted and every
                // readable package is offered, older ones included.
                if (!isMatchHardware)
                {
                    packageInfos.Add(versionInfo);
                }
                else
                {
                    if (versionInfo.HardwareVersion != currentVersionInfo.HardwareVersion)
                    {
                        continue;
                    }

                    if (!isMatchFirmware)
                    {
                        packageInfos.Add(versionInfo);
                    }
                    else
                    {
                        if (versionInfo.FirmwareVersion > maxVersionInfo.FirmwareVersion)
                        {
                            maxVersionInfo = versionInfo;
                            hasNewFirmware = true;
                        }
                    }
                }
            }

            // In firmware-matching mode the loop itself adds nothing, so this adds at most one
            // package; without a newer one the list stays empty.
            if (hasNewFirmware)
            {
                packageInfos.Add(maxVersionInfo);
                return packageInfos;
            }

            return packageInfos;
        }
    }
}
