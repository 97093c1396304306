/*
 * Upgrades electrical test modules through a serial port and builds one update list entry per
 * module. AnalysisVersion gets comma-separated firmware, hardware, serial number and port lists
 * from the argument dictionary through AnalysisParam. It picks candidate packages through
 * GetPackage and adds an UpdateItem for each parsed module to the shared update list. In forced
 * mode every readable package is offered to every module, and GetForceUpgradePortNames adds
 * entries for attached devices whose ports no parsed module uses. Execute later upgrades through
 * the port given at construction and returns true only when the upgrade call reports success.
 */
using IXVOTRA.Platform;
using IXVOTRA.Updater.Config;
using IXVOTRA.Updater.Helper;
using Obdalio.Core;
using Obdalio.Log;
using Obdalio.OS.USB;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using Configuration;

namespace IXVOTRA.Updater
{
    /// <summary>
    /// 电测模块更新
    /// </summary>
    public class ElectricalModuleUpdater : IUpdater
    {
        /// <summary>
        /// 端口号
        /// </summary>
        private readonly string _PortName = string.Empty;
        /// <summary>
        /// 升级文件路径
        /// </summary>
        public string UpgradeFilePath { get; set; } = string.Empty;
        /// <summary>
        /// 序列号
        /// </summary>
        private readonly string _SN = string.Empty;
        /// <summary>
        /// 是否强制升级
        /// </summary>
        private readonly bool _IsForceUpgrade = false;

        /// <summary>
        /// The port name opens the upgrader and, in forced mode, identifies the entry in progress
        /// messages; otherwise the serial number is the identifier shown.
        /// </summary>
        public ElectricalModuleUpdater(string portName, string sn, bool isForceUpgrade)
        {
            _PortName = portName;
            _SN = sn;
            _IsForceUpgrade = isForceUpgrade;
        }

        /// <summary>
        /// 升级
        /// </summary>
        /// <param name="updateInfo">信息</param>
        /// <param name="updateProgress">进度 参数1：进度值 参数2：速度</param>
        /// <returns></returns>
        public bool Execute(UpdateInfoDelegate? updateInfo, UpdateProgressDelegate? updateProgress)
        {
            // Without a chosen package, nothing is reported or attempted.
            if (string.IsNullOrEmpty(UpgradeFilePath))
                return false;

            if (updateInfo != null)
            {
                string idStr;
                // Forced entries are built with an empty serial number, so the port name is the
                // only identifier available for them.
                if (_IsForceUpgrade)
                {
                    idStr = _PortName;
                }
                else
                {
                    idStr = _SN;
                }

                updateInfo(UpgradeComponentType.ElectricalModule, "LAN_UpgradeElectricalModule", idStr);
            }
            updateProgress?.Invoke(100.0, 0);

            bool result = false;
            ErrorMessage em = new ErrorMessage();

            // The upgrader is bound to this instance's port, so each entry upgrades only the
            // module on that port; it is closed in finally on every path.
            IUpgrader upgrader = new ElectricalModuleUpgrader_CSTLoaderV2(_PortName);
            try
            {
                // A null updateProgress is passed on as a callback that reports nothing.
                if (upgrader.UpgradeFirmware(UpgradeFilePath, new UpgradeOption(false), (progress, speed) => updateProgress?.Invoke(progress, speed) ?? 0))
                {
                    result = true;
                }
                else
                {
                    result = false;

                    em.ErrorCode = 100;
                    em.Message = "Module upgrade firmware error.";
                    LogHelper.Error(em.ToString());
                }
            }
            catch (IWareException iex)
            {
                // A coded exception keeps its own error code, while any other exception is logged
                // with the generic code 100; result stays false in both cases.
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
            //配置文件与升级包版本策略获取
            bool isMatchHardware = UpdateConfig.Instance.ElectricalModuleMatchHardware;
            // The configuration flags are read before parsing so that forced mode can still
            // proceed when the module arguments are missing or malformed.
            bool isMatchFirmware = UpdateConfig.Instance.ElectricalModuleMatchFirmware;
            bool isForceUpgrade = UpdateConfig.Instance.ElectricalModuleForceUpgrade;

            //解析动态获取到的电测模块值
            bool isAnalysisParam =  AnalysisParam(args, out List<EMParamModel> paramModels);
            
            //需求分析，以下情况返回，不执行
            if(!isAnalysisParam)
            {
                //非强制升级，直接返回
                if (!isForceUpgrade)
                    return;
            }

            // When parsing failed in forced mode, paramModels keeps whatever modules were added
            // before the failing entry, possibly none, and the loop below builds entries for
            // those.
            string upPath = UpgradeFirmwareConfig.Instance.UpdateElectricalPath;
            List<IVersionInfo> packages = new List<IVersionInfo>();
            //强制升级获取最高版本包
            if (isForceUpgrade)
            {
                //智能强制升级时，按最高版本升级
                LogHelper.Info("电测模块强制升级");
                // Both matching flags are cleared so GetPackage returns every readable package;
                // the null versions passed in are then never compared.
                isMatchHardware = false;
                isMatchFirmware = false;
                packages = GetPackage(upPath, null, null, isMatchHardware, isMatchFirmware);
            }


            // Each parsed module gets its own entry; in non-forced mode the packages are filtered
            // against that module's own hardware and firmware versions.
            foreach (EMParamModel emParam in paramModels)
            {
                //非强制升级获取当前版本升级包
                List<IVersionInfo> upgradePackages;
                if (isForceUpgrade)
                {
                    upgradePackages = packages;
                }
                else
                {
                    upgradePackages = GetPackage(upPath, emParam.HardwareVersion, emParam.FirmwareVersion, isMatchHardware, isMatchFirmware);
                }
                //UpdateItem对象生成
                string displayStr = emParam.FirmwareVersion?.ToString() + "\r\n" + emParam.HardwareVersion?.ToString();
                // These per-module updaters are never forced, so their progress messages show the
                // serial number rather than the port name.
                ElectricalModuleUpdater updater = new ElectricalModuleUpdater(emParam.PortName, emParam.SN, false);
                string name = LanguageHelper.LanguageResource["LAN_ElectricalModule"] + "(" + emParam.SN + ")";
                UpdateItem item = new UpdateItem(name, displayStr, upgradePackages, updater);
                UpgradeFirmwareConfig.Instance.updateItems.Add(item);
            }

            //强制升级
            if (isForceUpgrade)
            {
                // Attached devices whose port already belongs to a parsed module are excluded, so
                // no port gets two entries.
                if (GetForceUpgradePortNames(paramModels, out List<string> resultPortNames))
                {
                    if (resultPortNames != null && resultPortNames.Count > 0)
                    {
                        foreach (string portName in resultPortNames)
                        {
                            // An empty serial number with the force flag set makes Execute
                            // identify this entry by its port name.
                            ElectricalModuleUpdater updater = new ElectricalModuleUpdater(portName, string.Empty, true);
                            string name = LanguageHelper.LanguageResource["LAN_ElectricalModule"] + "(" + portName + ")";
                            // The extra forced entries have no known version, so "---" is shown
                            // and the same full package list is offered.
                            UpdateItem item = new UpdateItem(name, "---", packages, updater);
                            UpgradeFirmwareConfig.Instance.updateItems.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取升级包
        /// </summary>
        /// <param name="path">程序包所在的文件夹路径</param>
        /// <param name="hardwareVersion">电测模块硬件版本</param>
        /// <param name="firmwareVersion">电测模块固件版本</param>
        /// <param name="isMatchHardware">是否需要硬件匹配</param>
        /// <param name="isMatchFirmware">是否需要固件版本今近更新</param>
        /// <returns>升级包集合</returns>
        private static List<IVersionInfo> GetPackage(string path,
                XVersion hardwareVersion,
                XVersion firmwareVersion,
                bool isMatchHardware,
                bool isMatchFirmware)
        {
            // Filtering follows fixed rules. With hardware matching off, every readable package is
            // returned. With it on, only packages whose hardware version equals the module's are
            // kept. With firmware matching as well, only the single newest package strictly above
            // the module's firmware is returned.
            List<IVersionInfo> packageInfos = new List<IVersionInfo>();

            if (!Directory.Exists(path))
                return packageInfos;

            string[] packagePaths = Directory.GetFiles(path);
            if (packagePaths.Length == 0)
                return packageInfos;

            // The module's current versions are wrapped so the same comparisons apply, and the
            // wrapper is also the starting maximum; in forced mode both versions are null but
            // unused because matching is off.
            ElectricalModuleVersionInfo currentVersionInfo = new ElectricalModuleVersionInfo
            {
                HardwareVersion = hardwareVersion,
                FirmwareVersion = firmwareVersion
            };
            ElectricalModuleVersionInfo maxVersionInfo = currentVersionInfo;
            bool hasNewFirmware = false;
            foreach (var packagePath in packagePaths)
            {
                // Unreadable files give null and are skipped; Path is then set from the scanned
                // file so a chosen package can be upgraded from it later.
                ElectricalModuleVersionInfo? versionInfo = ElectricalModuleVersionHelper.GetVersionFromFile(packagePath);
                if (versionInfo == null)
                {
                    continue;
                }
                versionInfo.Path = packagePath;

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
                        // Example: module firmware 2.0 with same-hardware packages 2.1 and 2.3
                        // leaves maxVersionInfo at the 2.3 package, which is the only one
                        // returned.
                        if (versionInfo.FirmwareVersion > maxVersionInfo.FirmwareVersion)
                        {
                            maxVersionInfo = versionInfo;
                            hasNewFirmware = true;
                        }
                    }
                }
            }

            if (hasNewFirmware)
            {
                packageInfos.Add(maxVersionInfo);
                return packageInfos;
            }

            return packageInfos;
        }

        /// <summary>
        /// 解析参数字典
        /// </summary>
        /// <param name="args">参数字典</param>
        /// <param name="paramModels">参数模型集合</param>
        /// <returns>是否解析成功</returns>
        private static bool AnalysisParam(Dictionary<string, string> args, out List<EMParamModel> paramModels)
        {
            // The out list is created first so callers always get a list, never null, even when
            // false is returned early.
            paramModels = new List<EMParamModel>();

            //电测模块四个key
            if (!args.TryGetValue("EM_FirmwareVersion", out string? fwv)
                || !args.TryGetValue("EM_HardwareVersion", out string? hwv)
                || !args.TryGetValue("EM_SN", out string? sn)
                || !args.TryGetValue("EM_PortName", out string? pn))
            {
                LogHelper.Info("电测模块Key不完整");
                return false;
            }

            //四个key全部获取到值
            if (string.IsNullOrEmpty(fwv) ||
                string.IsNullOrEmpty(hwv) ||
                string.IsNullOrEmpty(sn)||
                string.IsNullOrEmpty(pn))
            {
                LogHelper.Info("电测模块Value为空");
                return false;
            }

            //按逗号进行分割,每个字符串对应一个电测模块
            string[] fwvs = fwv.Split(",");
            // Entries are matched by position across the four lists, so their counts must agree.
            // Example: firmware "1.0,1.1", hardware "A,B", serials "S1,S2" and ports "P1,P2" give
            // two models, the second built from 1.1, B, S2 and P2. A trailing comma adds an empty
            // entry that fails the checks below.
            string[] hwvs = hwv.Split(",");
            string[] sns = sn.Split(",");
            string[] pns = pn.Split(",");

            //分割的四个字符串数组Length必须全部相同
            if (fwvs.Length != hwvs.Length || fwvs.Length != sns.Length ||
                fwvs.Length != pns.Length)
            {
                LogHelper.Info("电测模块Value长度不同");
                return false;
            }

            //由四个字符串数组生成 电测模块参数集合
            for (int i = 0; i < fwvs.Length; i++)
            {
                // Firmware, hardware and port must be non-empty for each entry, while an empty
                // serial number is accepted; the first empty field ends parsing with false and
                // leaves earlier entries in the list.
                if (string.IsNullOrEmpty(fwvs[i]))
                {
                    LogHelper.Info("电测模块固件版本为空");
                    return false;
                }

                if (string.IsNullOrEmpty(hwvs[i]))
                {
                    LogHelper.Info("电测模块硬件版本为空");
                    return false;
                }

                if (string.IsNullOrEmpty(pns[i]))
                {
                    LogHelper.Info("电测模块端口号为空");
                    return false;
                }

                EMParamModel param = new EMParamModel();
                // The version strings become XVersion objects here so GetPackage can compare them
                // with the versions read from package files.
                param.FirmwareVersion = new XVersion(fwvs[i]);
                param.HardwareVersion = new XVersion(hwvs[i]);
                param.SN = sns[i];
                param.PortName = pns[i];
                paramModels.Add(param);
            }

            return true;
        }

        /// <summary>
        /// 电测模块带强制升级的模式参数类
        /// </summary>
        private class EMParamModel
        {
            /// <summary>
            /// 固件版本
            /// </summary>
            public XVersion FirmwareVersion { get; set; } = null;
            /// <summary>
            /// 硬件版本
            /// </summary>
            public XVersion HardwareVersion { get; set; } = null;
            /// <summary>
            /// 序列号
            /// </summary>
            public string SN { get; set; } = string.Empty;
            /// <summary>
            /// 端口号
            /// </summary>
            public string PortName { get; set; } = string.Empty;
        }

        /// <summary>
        /// 获取带强制升级模式时使用的端口号
        /// </summary>
        /// <param name="paramModels">动态获取的电测模块参数集合</param>
        /// <param name="portNames">电测模块参数没有覆盖的端口号</param>
        /// <returns>是否获取成功</returns>
        private static bool GetForceUpgradePortNames(List<EMParamModel> paramModels, out List<string> portNames)
        {
            // Returns false only when no matching USB devices are attached; otherwise it returns
            // true, with a list that is empty when every attached device's port already belongs to
            // a parsed module.
            portNames = new List<string>();

            // Devices are found by a fixed description string, and only their port names are used
            // afterwards.
            List<UsbGPIBDevice> allem = UsbGPIBDevice.GetAttachedGPIBDevices("FT230X Basic UART");
            if (allem == null ||allem.Count == 0)
            {
                return false;
            }

            foreach (var device in allem)
            {
                if(device == null) 
                    continue;

                // Port names are compared with exact, case-sensitive string equality against the
                // parsed modules.
                var param = paramModels.FirstOrDefault(t => t.PortName == device.PortName);
                if (param != null)
                    continue;

                portNames.Add(device.PortName);
            }

            return true;
        }
    }
}
