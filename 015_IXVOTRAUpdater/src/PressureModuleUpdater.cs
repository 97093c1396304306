/*
 * Upgrades one pressure module type through an upgrader configured with a per-type byte, and
 * builds that type's entry in the shared update list. AnalysisVersion takes the target type's
 * version and serial number from comma-separated argument lists through AnalysisParam. The loader
 * mode comes from the forced-upgrade configuration or from the version. GetPackage scans the
 * folder named for that mode, and the resulting UpdateItem gets a PressureModuleUpdater bound to
 * the same mode. Execute either upgrades from the chosen file or, for an entry marked forbidden,
 * only reads the module's SPRC code and returns false.
 */
using Configuration;
using IXVOTRA.Common.Enum;
using IXVOTRA.Platform;
using IXVOTRA.Updater.Config;
using IXVOTRA.Updater.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using Obdalio.Comm;
using Obdalio.Core;
using Obdalio.Log;

namespace IXVOTRA.Updater
{
    /// <summary>
    /// 压力模块更新
    /// </summary>
    public class PressureModuleUpdater : IUpdater
    {
        /// <summary>
        /// 升级文件路径
        /// </summary>
        public string UpgradeFilePath { get; set; } = string.Empty;

        /// <summary>
        /// 加载器模式
        /// </summary>
        private readonly PressureModuleLoaderMode _LoaderMode = PressureModuleLoaderMode.CSTV2;

        /// <summary>
        /// 模块类型
        /// </summary>
        private readonly BoardPMType _ModuleType = BoardPMType.PMH;

        /// <summary>
        /// 模块SPRC码
        /// </summary>
        public string SPRC { get; private set; } = string.Empty;

        /// <summary>
        /// 是否阻止升级
        /// </summary>
        private readonly bool _IsForbidUpgrade = false;

        /// <summary>
        /// The loader mode picks the upgrader class in Execute and should match the folder the
        /// package was taken from; the forbid flag turns Execute into a read of the SPRC code.
        /// </summary>
        public PressureModuleUpdater(PressureModuleLoaderMode loaderMode, BoardPMType moduleType, bool isForbidUpgrade)
        {
            _LoaderMode = loaderMode;
            _ModuleType = moduleType;
            _IsForbidUpgrade = isForbidUpgrade;
        }

        /// <summary>
        /// 升级
        /// </summary>
        /// <param name="updateInfo">信息</param>
        /// <param name="updateProgress">进度 参数1：进度值 参数2：速度</param>
        /// <returns></returns>
        public bool Execute(UpdateInfoDelegate? updateInfo, UpdateProgressDelegate? updateProgress)
        {
            // With no chosen package nothing is reported or attempted, even for a forbidden entry,
            // so SPRC is read only when a path is set.
            if (string.IsNullOrEmpty(UpgradeFilePath))
                return false;

            // The module type name serves as the identifier in the progress message.
            updateInfo?.Invoke(UpgradeComponentType.PressureModule, "LAN_UpgradeModule", _ModuleType.ToString());
            updateProgress?.Invoke(100.0, 0);

            bool result = false;
            ErrorMessage em = new ErrorMessage();

            // Each listed type maps to its own byte for the upgrader; a type not listed keeps the
            // starting value, the same as PMH.
            byte canModel = 0x81;
            switch (_ModuleType)
            {
                case BoardPMType.PMH:
                    canModel = 0x81;
                    break;
                case BoardPMType.PML:
                    canModel = 0x82;
                    break;
                case BoardPMType.ExtA:
                    canModel = 0x83;
                    break;
                case BoardPMType.ATM:
                    canModel = 0x85;
                    break;
                default:
                    break;
            }

            // A loader mode not listed falls through to the CSTV2 upgrader, which is also the
            // field's default.
            ModuleUpgrader_LoaderBase upgrader;
            switch (_LoaderMode)
            {
                case PressureModuleLoaderMode.LIERDA:
                    upgrader = new ModuleUpgrader_LierdaLoader(canModel);
                    break;
                case PressureModuleLoaderMode.CST:
                    upgrader = new ModuleUpgrader_CSTLoader(canModel);
                    break;
                case PressureModuleLoaderMode.CSTV2:
                default:
                    upgrader = new ModuleUpgrader_CSTLoaderV2(canModel);
                    break;
            }

            try
            {
                // A forbidden entry never writes firmware: it only stores the SPRC code in the
                // public property when the read succeeds, and reports false.
                if (_IsForbidUpgrade)
                {
                    if (upgrader.GetSPRC(out string sprcStr))
                        SPRC = sprcStr;
                    result = false;
                }
                else
                {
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
            }
            catch (IWareException iex)
            {
                // Coded exceptions keep their own code and all others are logged with 100; result
                // stays false either way.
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
                // The upgrader is closed on every path, including the SPRC-only read.
                upgrader.Close();
            }

            return result;
        }

        /// <summary>
        /// 解析更新包版本,并根据展示策略保存到静态对象
        /// </summary>
        public static void AnalysisVersion(Dictionary<string, string> args, BoardPMType moduleType)
        {
            //配置文件与升级包版本策略获取
            bool isMatchHardware = UpdateConfig.Instance.PressureModuleMatchHardware;
            // The configured matching flags apply only in non-forced mode; IsForceUpgrade also
            // supplies the loader mode used when forced.
            bool isMatchFirmware = UpdateConfig.Instance.PressureModuleMatchFirmware;
            
            //配置文件遍历更新项时判断是否模块不上传、强制升级
            bool isForceUpgrade = UpdateConfig.Instance.IsForceUpgrade(moduleType, out var forceLoaderMode);
            
            LogHelper.Info($"解析{moduleType}模块版本");
            // If parsing fails in forced mode, versionStr and snStr keep the empty values set by
            // AnalysisParam and the method still continues.
            bool isAnalysisParam = AnalysisParam(args, moduleType, out string versionStr, out string snStr);

            //两种情况返回，不执行
            //1.不强制升级且动态获取不到版本
            //2.不强制升级且版本号解析错误
            if(!isAnalysisParam)
            {
                if (!isForceUpgrade)
                    return;
            }

            XVersion? version = new XVersion(versionStr);
            // In forced mode the configured loader mode is kept and matching is turned off so
            // every readable package is offered. Otherwise the loader mode comes from the reported
            // version, and a version that maps to no mode leaves the module without any entry.
            if(isForceUpgrade)
            {
                LogHelper.Info(moduleType + "模块强制升级");
                isMatchHardware = false;
                isMatchFirmware = false;
            }
            else
            {
                //两种情况中配置文件决定强制升级
                //1.动态版本获取不到
                //2.版本解析失败
                if (!PressureModuleVersionHelper.GetLoaderModeByVersion(version, out forceLoaderMode))
                {
                    LogHelper.Info("解析模块版本对应LoaderMode失败");
                    LogHelper.Info("模块版本：" + versionStr);
                    return;
                }
            }

            // Package files are kept in a subfolder per loader mode, so the mode also decides
            // which files are scanned.
            string upPath = Path.Combine(UpgradeFirmwareConfig.Instance.UpdateModulesPath, PressureModuleVersionHelper.GetFirmwareDirectoryNameByLoaderMode(forceLoaderMode));
            List<IVersionInfo> packages = new List<IVersionInfo>();
            
            //配置文件对模块定位策略发生影响
            //定位策略为模块序列号或模块NO
            //三种情况
            //1.定位模式没有匹配到模块序列号，不上传升级包
            //2.配置文件中定位模式为识别模块NO，且识别模式下能获取到模块顺序的序列号
            //3.配置文件中定位模式为定位模块序列号
            bool isAllowUpgrade = UpdateConfig.Instance.IsPressureModuleAllowUpgrade(snStr);
            // When the serial number is not allowed, packages stays empty, yet the entry is still
            // added so the module is listed without candidates.
            if (isAllowUpgrade)
            {
                packages = GetPackage(upPath, forceLoaderMode, version, isMatchHardware, isMatchFirmware);
            }

            //配置文件对模块定位策略、异常显示策略发生影响
            //定位策略为模块序列号，且异常显示策略为XX和ANYZERO或ANYZERO
            bool isForbidUpgrade = UpdateConfig.Instance.IsPressureModuleForbidUpgrade(version, snStr);
            // The forbid check uses both the version and the serial number; a forbidden entry
            // still gets an updater, which will only read the SPRC code.
            PressureModuleUpdater updater = new PressureModuleUpdater(forceLoaderMode, moduleType, isForbidUpgrade);
            string moduleTypeStr = GetLanguangeStr(moduleType);
            UpdateItem item = new UpdateItem(moduleTypeStr, versionStr, packages, updater);
            if (isForbidUpgrade)
            {
                // The serial number is trimmed before it is handed to the item; it is empty when
                // AnalysisParam found no serial number for this module.
                item.SetForbidUpgrade(snStr.Trim());
            }
            UpgradeFirmwareConfig.Instance.updateItems.Add(item);
        }

        /// <summary>
        /// 获取升级包
        /// </summary>
        /// <param name="path">程序包所在的文件夹路径</param>
        /// <param name="loaderMode">模块加载器模式</param>
        /// <param name="currentVersion">模块固件版本</param>
        /// <param name="isMatchHardware">是否需要硬件匹配</param>
        /// <param name="isMatchFirmware">是否需要固件版本今近更新</param>
        /// <returns>升级包集合</returns>
        private static List<IVersionInfo> GetPackage(string path,
                PressureModuleLoaderMode loaderMode,
                XVersion currentVersion,
                bool isMatchHardware,
                bool isMatchFirmware)
        {
            // Pressure package files carry only a firmware version, read in the loader mode's
            // format. The hardware version on both sides is derived from the firmware version, so
            // hardware matching compares those derived values.
            List<IVersionInfo> packageInfos = new List<IVersionInfo>();

            if (!Directory.Exists(path))
                return packageInfos;

            string[] packagePaths = Directory.GetFiles(path);
            if (packagePaths.Length == 0)
                return packageInfos;

            XVersion? currentHardwareVersion = PressureModuleVersionHelper.GetHardwareFromFirmware(currentVersion);
            PressureModuleVersionInfo currentVersionInfo = new PressureModuleVersionInfo()
            {
                HardwareVersion = currentHardwareVersion,
                FirmwareVersion = currentVersion
            };
            // The maximum starts at the current version, so only strictly newer packages qualify
            // in firmware-matching mode. Example: a module at 3.0 with same-hardware packages 2.9,
            // 3.1 and 3.4 yields a list holding only the 3.4 package.
            PressureModuleVersionInfo maxVersionInfo = currentVersionInfo;
            bool hasNewFirmware = false;
            foreach (var packagePath in packagePaths)
            {
                PressureModuleVersionInfo versionInfo = new PressureModuleVersionInfo();

                // Files whose version cannot be read give null or an empty string and are skipped.
                string? versionStr = PressureModuleVersionHelper.GetVersionFromFile(packagePath, loaderMode);
                if (string.IsNullOrEmpty(versionStr))
                {
                    continue;
                }

                versionInfo.FirmwareVersion = new XVersion(versionStr);
                versionInfo.HardwareVersion = PressureModuleVersionHelper.GetHardwareFromFirmware(versionInfo.FirmwareVersion);
                versionInfo.Path = packagePath;

                // With hardware matching off, firmware matching is ignored and every readable
                // package is offered, older ones included; forced mode always takes this path.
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
        /// <param name="moduleType">目标模块类型</param>
        /// <param name="moduleVersionStr">模块版本</param>
        /// <param name="moduleSNStr">模块序列号</param>
        /// <returns>是否解析成功</returns>
        private static bool AnalysisParam(Dictionary<string, string> args, BoardPMType moduleType, out string moduleVersionStr, out string moduleSNStr)
        {
            // Both outputs start empty so every early false return leaves defined values.
            moduleVersionStr = string.Empty;
            moduleSNStr = string.Empty;

            //模块三个key
            if (!args.TryGetValue("ModuleType", out string? moduleTypesStr)
                || !args.TryGetValue("ModuleVersion", out string? moduleVersionsStr)
                || !args.TryGetValue("ModuleSN", out string? moduleSNsStr))
            {
                LogHelper.Info("模块Key不完整");
                return false;
            }

            //三个key全部获取到值
            if (string.IsNullOrEmpty(moduleTypesStr) ||
                string.IsNullOrEmpty(moduleVersionsStr)||
                string.IsNullOrEmpty(moduleSNsStr))
            {
                LogHelper.Info("模块Value为空");
                return false;
            }

            //按逗号进行分割,每个字符串对应一个模块
            string[] mtypes = moduleTypesStr.Split(",");
            // The three lists are aligned by position: the index of the target type in ModuleType
            // selects its version and serial number. Example: types "PML,PMH", versions "a,b",
            // serials "s1,s2" and target PMH give index 1, version "b" and serial "s2".
            string[] mversions = moduleVersionsStr.Split(",");
            string[] msns = moduleSNsStr.Split(",");

            //模块类型为空,意味着没有任何模块
            if (mtypes == null || mtypes.Length == 0)
            {
                LogHelper.Info("模块类型Value为空");
                return false;
            }

            //在已获得的模块里寻找目标模块索引
            int index = 0;
            bool isFoundModule = false;
            // Type names are parsed ignoring case. Names that do not parse are skipped but still
            // take up an index, which keeps positions aligned with the other lists. Only the first
            // matching type is used.
            for (; index < mtypes.Length; index++)
            {
                var moduleTypeStr = mtypes[index];
                if (!Enum.TryParse(moduleTypeStr, true, out BoardPMType moduleTypeEnum))
                {
                    continue;
                }

                if (moduleTypeEnum == moduleType)
                {
                    isFoundModule = true;
                    //找到模块退出寻找
                    break;
                }
            }

            //没有找到模块
            if (!isFoundModule)
            {
                LogHelper.Info("没有找到模块");
                return false;
            }

            //校验模块版本长度
            if (mversions == null || mversions.Length <= index)
            {
                LogHelper.Info("模块版本Value长度不够");
                return false;
            }

            //模块版本判空
            if (string.IsNullOrEmpty(mversions[index]))
            {
                LogHelper.Info("模块版本为空");
                return false;
            }

            // A missing or empty version at the found index fails parsing, whereas a missing
            // serial number is only logged and parsing still succeeds with an empty serial.
            moduleVersionStr = mversions[index];

            //校验模块序列号长度
            if (msns == null || msns.Length <= index)
            {
                LogHelper.Info("模块序列号Value长度不够");
            }
            else
            {
                moduleSNStr = msns[index];
            }
            return true;
        }

        /// <summary>
        /// 获取模块名称
        /// </summary>
        /// <param name="moduleType">模块类型</param>
        /// <returns>模块名称</returns>
        private static string GetLanguangeStr(BoardPMType moduleType)
        {
            // Each module type maps to a language resource key for its display name; an unlisted
            // type gets an empty name.
            var value = LanguageHelper.LanguageResource;
            switch (moduleType)
            {
                case BoardPMType.PMH:
                    return value["LAN_RunningInfo_IPMH"];
                case BoardPMType.PML:
                    return value["LAN_RunningInfo_IPML"];
                case BoardPMType.ExtA:
                    return value["LAN_RunningInfo_Ext"];
                case BoardPMType.ATM:
                    return value["LAN_BarometerModule"];
                default:
                    return string.Empty;
            }
        }

    }
}
