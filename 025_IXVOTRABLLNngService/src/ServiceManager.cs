/*
 * Holds the process-wide service state and helper routines shared by the Nng services: the active
 * controller, the system-info callback, calibration bookkeeping and display flags all live in
 * static members. Start-up runs InitializeConfig to load configuration, then InitializeController
 * to store the controller, then InitializeNngService to start the publish and reply services. Most
 * helpers read Controller and its Board, so they need InitializeController to have run first.
 * Board helpers branch on liquid versus gas hardware, pick whichever internal or external pressure
 * modules are online, and push tare or height-correction settings to every range channel of each
 * module. The numeric helpers count significant decimal places so pressures keep a visible digit
 * after rounding or unit conversion.
 */
using IXVOTRA.BLL.App.Steps.Manual;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.BLL.NngService.ConfigHelper;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using System.ComponentModel.Design;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Net.NetworkInformation;
using Obdalio.Business.PressureModule;
using Obdalio.Core;
using Obdalio.Diagnosis;
using Core = Obdalio.Core;
using Business = Obdalio.Business;
using OS = Obdalio.OS;

namespace IXVOTRA.BLL.NngService
{
    /// <summary>
    ///     管理Nng服务
    /// </summary>
    public class ServiceManager
    {
        /// <summary>
        /// Set only by InitializeController; helpers that dereference it assume that call has
        /// already happened.
        /// </summary>
        internal static BaseController? Controller { get; set; }
        internal static ManualStepManager? ManualStep { get; set; }
        internal static Electrical.ElectricalManager ElectricalManager = Electrical.ElectricalManager.Instance;
        internal static bool IsAutoStepRunning { get; set; } = false;
        internal static bool IsScreenLocked { get; set; } = false;
        internal static bool IsHomeScreen { get; set; } = true;
        /// <summary>
        /// Diagnosis codes held in a shared list that callers can add to or read.
        /// </summary>
        internal static List<int> IgnoreDiagnosisCode = new List<int>();
        internal static Windows.Devices.WiFi.WiFiAdapter? Wifi { get; set; }
        /// <summary>
        /// Exceptions keyed by an integer code, kept for the lifetime of the process.
        /// </summary>
        internal static Dictionary<int, XException> ExceptionDictionary = new Dictionary<int, XException>();
        /// <summary>
        /// Callback supplied by the host in InitializeController so that services can pull a fresh
        /// SystemInfo on demand.
        /// </summary>
        internal static Func<SystemInfo>? DelGetSystemInfo;
        /// <summary>
        /// Calibration state shared across calls: the module and range item under calibration, the
        /// board module type, the pressure type to restore, and stability trackers with their flags
        /// for the control and vent phases.
        /// </summary>
        internal static Business.PressureModule.PressureModule? CalibrationPM = null;
        internal static Business.Pressure.PressureFunctionalItem? CalibrationPFItem = null;
        /// <summary>
        /// The -1 casts are not named enum members and act as a "not set" marker;
        /// GetBoardPMTypeByPM returns the same marker.
        /// </summary>
        internal static BoardPMType CalibrationPMType = (BoardPMType)(-1);
        internal static Core.PressureType CalibrationBeforePType = (Core.PressureType)(-1);
        internal static Business.ProcessFunctions.Stability? CalibrationControlStability = null;
        internal static bool? CalibrationControlIsStabled = false;
        internal static Business.ProcessFunctions.Stability? CalibrationVentStability = null;
        internal static bool? CalibrationVentIsStabled = false;
        /// <summary>
        /// Shared lock object for callers that need to serialize access to the shared static state.
        /// </summary>
        internal static object Lockobj = new object();
        /// <summary>
        /// Readonly only fixes the reference; the list contents can still be changed.
        /// </summary>
        public static readonly List<OS.USB.UsbGPIBDevice> GPIBDeviceList = new List<OS.USB.UsbGPIBDevice>();
        /// <summary>
        ///     显示小数点保留8位精度的double格式字符串
        /// </summary>
        internal static string DoubleToStrFormat = "########0.########";

        /// <summary>
        /// Default units listed in display order; GetAllPUnitCollection moves these to the front of
        /// the full unit list.
        /// </summary>
        internal static List<PressureUnit> DefaultPressureUnits = new()
        {
            PressureUnit.Pa,
            PressureUnit.kPa,
            PressureUnit.MPa,
            PressureUnit.psi,
            PressureUnit.bar,
            PressureUnit.mbar,
            PressureUnit.mmH2O_4C,
            PressureUnit.cmH2O_4C,
            PressureUnit.mH2O_4C,
            PressureUnit.inH2O_4C,
            PressureUnit.inHg_0C,
            PressureUnit.cmHg_0C,
        };

        /// <summary>
        ///   初始化加载配置
        /// </summary>
        public static void InitializeConfig()
        {
            //******初始化加载配置项*****
            //读取详细配置文件
            PersonalizationConfigHelper.LoadingPersonalizationConfig();

            //读取控制器参数配置文件
            ControllerConfigHelper.LoadCommonBoardFeatureConfig();
            // Controller option and range-selection settings load after the common board features,
            // in this order.
            ControllerConfigHelper.LoadControlOptionConfig();
            ControllerConfigHelper.LoadRangeSelectionConfig();

            //读取扩展接口配置文件
            ExtendInterfaceConfigHelper.LoadExtendInterfaceConfig();
            // The same two extension-interface loads are exposed separately by
            // InitializeExtendInterfaceConfig so they can be rerun later.
            ExtendInterfaceConfigHelper.LoadSwitchConfig();

            //读取Auto Step配置文件
            AutoStepConfigHelper.LoadAutoStepConfig();

            //读取Manual Step配置文件
            ManualStepConfigHelper.LoadManualStepConfig();

            //读取许可证文件信息
            ElectricalManager.LoadConfig = ElectricalConfigHelper.LoadingElectricalConfig;
        }

        /// <summary>
        ///   初始化控制器
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="GetSystemInfo"></param>
        public static void InitializeController(BaseController controller, Func<SystemInfo> GetSystemInfo)
        {
            // Stores the controller that later helpers read through Controller.Board, Status,
            // PressureUnit and Digits.
            Controller = controller;
            DelGetSystemInfo = GetSystemInfo;
        }

        /// <summary>
        ///  初始化Nng服务
        /// </summary>
        public static void InitializeNngService()
        {
            // Starts the controller, system and screen-check publish services and then the reply
            // service.
            ControllerPubService.Entity.InitializeService();
            SystemPubService.Entity.InitializeService();
            ScreenCheckPubService.Entity.InitializeService();
            RepService.Entity.InitializeService();
        }

        /// <summary>
        ///  初始化扩展接口配置
        /// </summary>
        public static void InitializeExtendInterfaceConfig()
        {
            // Reloads extension-interface and switch settings without rerunning the rest of
            // InitializeConfig.
            ExtendInterfaceConfigHelper.LoadExtendInterfaceConfig();
            ExtendInterfaceConfigHelper.LoadSwitchConfig();
        }


        /// <summary>
        ///  执行真空清0
        /// </summary>
        /// <param name="controlBoard"></param>
        /// <returns></returns>
        internal static bool ExecuteZeroOffsetByTareFunc(Controller.Board.ControlBoard controlBoard)
        {
            //获取当前执行清0的压力模块
            TelveriaPressureModule pm = controlBoard.ControllingModule as TelveriaPressureModule;
            //清0所有量程（切量程时清0）
            foreach (Business.Pressure.PressureFunctionalItem channel in pm.Channel.PressureFunctionalItems)
            {
                // Works on a copy built from the current tare config; the channel only changes
                // when SetTareConfig is called.
                var tare = new Business.Config.TareConfig(channel.FuncMgr.configHelper.GetTareConfig());
                // Channels without a "Filtered" TPressureVar are skipped and keep their old tare.
                // For the others, the live filtered reading in kPa becomes the new tare offset, is
                // applied, and is then saved.
                if (channel.VarMgr["Filtered"] as Business.Pressure.TPressureVar is { } var)
                {
                    tare.TareValue = var.Value_kPa;
                    channel.FuncMgr.configHelper.SetTareConfig(tare);
                    //保存Tare配置
                    ModuleConfigHelper.SaveTareConfig(channel);
                }

            }

            // Control is re-entered only when the controller is already in Control, so it carries
            // on with the new tare; other states are left alone.
            if (Controller.Status == ControllerRunningStatus.Control)
            {
                Controller.SetControl();
            }
            // Returns true whenever it finishes without throwing.
            return true;
        }

        /// <summary>
        ///    通过索引获得压力模块 根据uidid 主要使用在读取压力值 /设置清0方式
        ///     1.PM1 2.PM2-1水平 3.PM2-1内置
        /// </summary>
        /// <param name="moduleIndex"></param>
        /// <returns></returns>
        internal static TelveriaPressureModule? GetPressureModuleByModuleIndex(int moduleIndex)
        {
            // Returns null when the index matches no case or the matching module is offline.
            // Liquid boards accept 1, 2, 4 and 6; other boards accept 1, 2, 3, 4, 6 and 7.
            TelveriaPressureModule? module = null;
            // Index 1 takes the module behind the controller's selected controlling item, whatever
            // the board type; no later branch handles 1, so it is never overwritten.
            if (moduleIndex == 1 && Controller.SelectedControllingFuncItem.Channel.Module is TelveriaPressureModule ap1)
            {
                module = ap1;
            }

            if (Controller.Board is LiquidControlBoard)
            {
                if (moduleIndex == 2 && LiquidControlBoard.Instance.IPMH.IsOnline)
                {
                    module = LiquidControlBoard.Instance.IPMH;
                }
                else if (moduleIndex == 4 && LiquidControlBoard.Instance.IsExternalModuleOnline)
                {
                    // Index 4 always takes the first external module.
                    module = LiquidControlBoard.Instance.ExternalModules[0];
                }
                else if (moduleIndex == 6 && LiquidControlBoard.Instance.ATMRefModule.IsOnline)
                {
                    module = LiquidControlBoard.Instance.ATMRefModule;
                }
            }
            else
            {
                if (moduleIndex == 2 && GasControlBoard.Instance.IPMH.IsOnline)
                {
                    module = GasControlBoard.Instance.IPMH;
                }
                else if (moduleIndex == 3 && GasControlBoard.Instance.IPML.IsOnline)
                {
                    module = GasControlBoard.Instance.IPML;
                }
                else if (moduleIndex == 4 && GasControlBoard.Instance.IsExternalModuleOnline)
                {
                    module = GasControlBoard.Instance.ExternalModules[0];
                }
                else if (moduleIndex == 6 && GasControlBoard.Instance.OuterBPM.IsOnline)
                {
                    // On this branch, index 6 checks OuterBPM.IsOnline but returns ATMRefModule.
                    module = GasControlBoard.Instance.ATMRefModule;
                }
                else if (moduleIndex == 7 && GasControlBoard.Instance.InnerBPM.IsOnline)
                {
                    module = GasControlBoard.Instance.InnerBPM;
                }
            }
            return module;
        }


        /// <summary>
        /// 设置主板高度修正
        /// </summary>
        /// <param name="enable"></param>
        /// <param name="unitsType"></param>
        /// <param name="height"></param>
        /// <param name="density"></param>
        /// <param name="gravity"></param>
        /// <param name="temperature"></param>
        /// <param name="temperatureUnit"></param>
        internal static void SetBoardHeightCorrection(bool enable, Business.Config.UnitsType unitsType, double height, double density, double gravity, double temperature, Core.TemperatureUnit temperatureUnit)
        {
            // Liquid boards update the IPMH module and the first external module; gas boards
            // update IPMH and IPML. Offline modules are skipped without notice.
            if (Controller.Board.IsLiquidControl)
            {
                if (LiquidControlBoard.Instance.IPMH.IsOnline)
                {
                    var pm = LiquidControlBoard.Instance.IPMH; //水平
                    SetPMHeightCorrection(pm, enable, unitsType, height, density, gravity, temperature, temperatureUnit);
                }

                if (LiquidControlBoard.Instance.IsExternalModuleOnline)
                {
                    var pm = LiquidControlBoard.Instance.ExternalModules[0]; //内置
                    SetPMHeightCorrection(pm, enable, unitsType, height, density, gravity, temperature, temperatureUnit);
                }
            }
            else
            {
                if (GasControlBoard.Instance.IPMH.IsOnline)
                {
                    var pm = GasControlBoard.Instance.IPMH; //IPM-H
                    SetPMHeightCorrection(pm, enable, unitsType, height, density, gravity, temperature, temperatureUnit);
                }

                if (GasControlBoard.Instance.IPML.IsOnline)
                {
                    var pm = GasControlBoard.Instance.IPML; //IPM-L
                    SetPMHeightCorrection(pm, enable, unitsType, height, density, gravity, temperature, temperatureUnit);
                }
            }
        }

        /// <summary>
        /// 设置具体压力模块高度修正
        /// </summary>
        /// <param name="pm">压力模块</param>
        /// <param name="enable">是否启用修正</param>
        /// <param name="unitsType">计量单位</param>
        /// <param name="height">高度值</param>
        /// <param name="density">介质密度</param>
        /// <param name="gravity">重力加速度</param>
        /// <param name="temperature">介质温度</param>
        /// <param name="temperatureUnit">温度单位</param>
        internal static void SetPMHeightCorrection(TelveriaPressureModule pm, bool enable, Business.Config.UnitsType unitsType, double height, double density, double gravity, double temperature, Core.TemperatureUnit temperatureUnit)
        {
            foreach (var channel in pm.Channel.PressureFunctionalItems)
            {
                // Settings are changed on the object taken from the channel's config and then
                // written back per channel.
                var hc = channel.FuncMgr.configHelper.GetHeightCorrectionConfig();
                // When disabling, only Enable changes; the stored height, density, gravity and
                // temperature keep their earlier values.
                hc.Enable = enable;
                if (enable)
                {
                    hc.UnitsType = unitsType;
                    hc.Height = height;
                    hc.Density = density;
                    hc.Gravity = gravity;
                    // Temperature is always stored in Celsius whatever unit was passed in, so the
                    // stored unit is set to C to match.
                    hc.TemperatureValue = Core.TemperatureUnit.ConvertToCelsius(temperature, temperatureUnit);
                    hc.TemperatureUnit = Core.TemperatureUnit.C;
                }
                // The second argument is true for gas boards and false for liquid boards.
                channel.FuncMgr.configHelper.SetHeightCorrectionConfig(hc, !(Controller.Board.IsLiquidControl));
            }
        }

        /// <summary>
        /// 设置压力模块清0
        /// </summary>
        /// <param name="enable">是否启用</param>
        /// <param name="tarevalue">清0偏置值</param>
        /// <param name="punit">压力单位</param>
        internal static void SetBoardTare(bool enable, double tarevalue, Core.PressureUnit punit)
        {
            // Uses the same module selection as SetBoardHeightCorrection: liquid boards take IPMH
            // and the first external module, gas boards take IPMH and IPML, and only online
            // modules are changed.
            if (Controller.Board.IsLiquidControl)
            {
                if (LiquidControlBoard.Instance.IPMH.IsOnline)
                {
                    var pm = LiquidControlBoard.Instance.IPMH; //水平
                    SetPMTare(pm, enable, tarevalue, punit);
                }
                if (LiquidControlBoard.Instance.IsExternalModuleOnline)
                {
                    var pm = LiquidControlBoard.Instance.ExternalModules[0];//内置
                    SetPMTare(pm, enable, tarevalue, punit);
                }
            }
            else
            {
                if (GasControlBoard.Instance.IPMH.IsOnline)
                {
                    var pm = GasControlBoard.Instance.IPMH; //IPM-H
                    SetPMTare(pm, enable, tarevalue, punit);
                }

                if (GasControlBoard.Instance.IPML.IsOnline)
                {
                    var pm = GasControlBoard.Instance.IPML; //IPM-L
                    SetPMTare(pm, enable, tarevalue, punit);
                }
            }
        }
        /// <summary>
        /// 设置具体压力模块清0
        /// </summary>
        /// <param name="pm">压力模块</param>
        /// <param name="enable">是否启用</param>
        /// <param name="tareValue">清0偏置值</param>
        /// <param name="unit">压力单位</param>
        internal static bool SetPMTare(TelveriaPressureModule pm, bool enable, double tareValue, Core.PressureUnit unit)
        {
            //清0所有量程（切量程时清0）
            foreach (var channel in pm.Channel.PressureFunctionalItems)
            {
                // Every range channel of the module gets the same enable flag and offset.
                var tare = channel.FuncMgr.configHelper.GetTareConfig();
                tare.Enable = enable;
                // The offset is stored in kPa; for example, 2 bar becomes 200 kPa, and the unit is
                // set to kPa to match. Unlike ExecuteZeroOffsetByTareFunc, no
                // ModuleConfigHelper.SaveTareConfig call is made here.
                tare.TareValue = PressureUnit.ConverttoKPa(tareValue, unit);
                tare.Unit = Core.PressureUnit.kPa;
                channel.FuncMgr.configHelper.SetTareConfig(tare);
            }

            // Returns true whenever the loop completes.
            return true;
        }

        /// <summary>
        /// Finds the range item with the largest upper range value, comparing every URV after
        /// conversion to kPa so that mixed units compare correctly.
        /// </summary>
        internal static Business.Pressure.PressureFunctionalItem? GetMaxUrvPressureFunctionalItem(TelveriaPressureModule pm)
        {
            // Starts from the first item, so the module needs at least one range item. Because the
            // comparison uses a strict less-than, the earliest of several equal URVs wins.
            Business.Pressure.PressureFunctionalItem maxPFunctionalItem = pm.Channel.PressureFunctionalItems[0];

            foreach (var pf in pm.Channel.PressureFunctionalItems)
            {
                // Each item's range unit is cast to a pressure unit before its URV is converted.
                Core.PressureUnit maxPUnit = maxPFunctionalItem.Range.Unit as Core.PressureUnit;
                Core.PressureUnit pUnit = pf.Range.Unit as Core.PressureUnit;

                //比较量程大小，将最大量程赋值给maxPFunctionalItem
                if (PressureUnit.ConverttoKPa(maxPFunctionalItem.Range.URV, maxPUnit) <
                    PressureUnit.ConverttoKPa(pf.Range.URV, pUnit))
                {
                    maxPFunctionalItem = pf;
                }
            }
            return maxPFunctionalItem;
        }

        /// <summary>
        /// The tens part of the selected range item's LogicalId picks the board module type. For
        /// example, LogicalId 23 gives 23 / 10 = 2, which is accepted only if 2 is a defined
        /// BoardPMType value.
        /// </summary>
        internal static BoardPMType GetBoardPMTypeByPM(TelveriaPressureModule pm)
        {

            // Integer division drops the ones digit, so every LogicalId from 20 to 29 maps to the
            // same value.
            int id = pm.Channel.SelectedFunctionalItem.LogicalId;//第一位
            var b = id / 10;//通道映射到压力计的值
            //判断
            BoardPMType boardPMType = (BoardPMType)(-1);

            // Attempts to convert the integer value to the enumeration and checks if it's defined and not by name
            if (Enum.TryParse(b.ToString(), out BoardPMType algorithm) && Enum.IsDefined(typeof(BoardPMType), algorithm))
            {
                // The parsed value is used only when both parsing and the IsDefined check succeed.
                boardPMType = algorithm;
            }
            // Unknown is folded into the same -1 "not set" marker used when parsing fails.
            if (boardPMType == BoardPMType.Unknown)
            {
                boardPMType = (BoardPMType)(-1);
            }
            return boardPMType;
        }

        /// <summary>
        /// 获取所有压力单位，
        /// 默认Controller.PUnits释放多个的Kpa压力单位，导致问题
        /// 暂时先建立一个压力单位数据集
        /// </summary>
        /// <returns></returns>
        internal static Core.PressureUnit[] GetAllPUnitCollection()
        {
            // Copies the library's unit collection so that reordering does not change the shared
            // collection.
            var pUnits = Core.PressureUnit.Collection.ToList();
            //默认配置排前面
            DefaultPressureUnits.ForEach(o => pUnits.Remove(o));
            pUnits.InsertRange(0, DefaultPressureUnits);
            return pUnits.ToArray();
        }

        /// <summary>
        /// 获取系统Logo
        /// </summary>
        /// <returns>返回Logo源文件名</returns>
        internal static string GetSystemLogeMatchedName()
        {
            // Returns an empty string when the device logo file or the logo resource directory is
            // missing, or when no file matches.
            var matechedLogeFileNameWithOutExt = string.Empty;

            // Which device logo path is used depends on whether GetMicrosoftVersion finds OEM
            // version data.
            var logoFileInDevicePath = GetSystemLogoFile();
            if (File.Exists(logoFileInDevicePath) && Directory.Exists(IXVOTRA.Common.ConfigDefine.Path_resources_logo))
            {
                //先获取对应平台的logo文件设备
                var LogeFiles = Directory.GetFiles(IXVOTRA.Common.ConfigDefine.Path_resources_logo, $"*{IXVOTRA.Common.ConfigDefine.LogoFileSuffix}");
                // Matches by checksum, not by name, and the first resource file whose checksum
                // equals the device logo's wins. Its name is returned without the extension.
                foreach (var ext in LogeFiles)
                {
                    if (CommonMethod.GeFileCheckSum(ext) == CommonMethod.GeFileCheckSum(logoFileInDevicePath))
                    {
                        matechedLogeFileNameWithOutExt = Path.GetFileNameWithoutExtension(ext);
                        break;
                    }
                }
            }
            return matechedLogeFileNameWithOutExt;
        }

        /// <summary>
        /// 获取系统logo，匹配结果：
        /// Microsoft V1.1：png
        /// Microsoft V2.0：svg 
        /// </summary>
        /// <returns></returns>
        internal static string GetSystemLogoFile()
        {
            var sourceLogoFile = string.Empty;
            // A false result, meaning no readable OEM manufacturer value, selects the V1 path; any
            // successful read selects the V2 path.
            if (!GetMicrosoftVersion(out _, out _))
            {
                //Microsoft 1.1  png
                sourceLogoFile = Path.Combine(IXVOTRA.Common.ConfigDefine.BackgroundDirectory_V1, $"{IXVOTRA.Common.ConfigDefine.BackgroundFileName_V1}{IXVOTRA.Common.ConfigDefine.LogoFileSuffix}");
            }
            else
            {
                //Microsoft 2.0  svg
                sourceLogoFile = Path.Combine(IXVOTRA.Common.ConfigDefine.BackgroundDirectory_V2, $"{IXVOTRA.Common.ConfigDefine.BackgroundFileName_V2}{IXVOTRA.Common.ConfigDefine.LogoFileSuffix}");
            }
            return sourceLogoFile;
        }

        /// <summary>
        /// Reads the OEM Manufacturer value from the registry and splits it on ';'. The first part
        /// goes to sw and the second to hw; for example, "A;B" gives sw "A" and hw "B", and a value
        /// without ';' fills only sw.
        /// </summary>
        internal static bool GetMicrosoftVersion(out string sw, out string hw)
        {
            sw = string.Empty;
            hw = string.Empty;

            try
            {
                // Returns null when the key or value does not exist, and that case returns false.
                var registryValue = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\OEMInformation\\", "Manufacturer", null);
                if (registryValue == null || string.IsNullOrEmpty(registryValue.ToString()))
                    return false;
                //按照;拆分
                var versions = registryValue.ToString().Split(";");
                // Any parts after the second are ignored.
                if (versions.Length == 1)
                {
                    sw = versions[0];
                    return true;
                }
                else if (versions.Length >= 2)
                {
                    sw = versions[0];
                    hw = versions[1];
                    return true;
                }
                return false;
            }
            catch (System.Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// 获得Gas压力显示并特伊统一位数S1
        /// </summary>
        /// <returns></returns>
        internal static int GetGasS1Decimals()
        {
            // Counts decimals so that one thousandth of the supply module's URV, shown in the
            // controller's unit, is visible. It returns the first power of ten i, from 0 to 6, for
            // which value × 10^i is greater than 1.
            int s1decimals = 0;
            var positiveSupplyPM = GasControlBoard.Instance.PositiveSupplyPM;
            // For example, a 50 kPa URV gives 0.05 kPa; with kPa as the display unit, i=1 gives
            // 0.5 and i=2 gives 5, so the result is 2.
            double s1Positive = Math.Abs(Core.Unit.Convert(positiveSupplyPM.Channel.Range.URV * 0.001, positiveSupplyPM.Channel.PUnit, Controller.PressureUnit));

            if (double.IsNaN(s1Positive))
            {
                return 0;
            }
            // Values above 1 already show an integer digit, so they need no decimals.
            if (s1Positive > 1d)
            {
                return 0;
            }

            // If no i up to 6 qualifies, meaning the value is at most about 1e-6, the result stays
            // 0.
            for (int i = 0; i < 7; i++)
            {
                if ((s1Positive * Math.Pow(10, i)) > 1d)
                {
                    s1decimals += i;
                    break;
                }
            }
            // A result larger than the controller's Digits setting collapses to 0, not to Digits.
            if ((Controller.Digits - s1decimals) < 0)
            {
                return 0;
            }
            return s1decimals;
        }

        /// <summary>
        /// 获得Gas压力显示并特伊统一位数S2
        /// </summary>
        /// <returns></returns>
        internal static int GetGasS2Decimals()
        {
            int s2decimals = 0;
            // Uses a fixed 0.1 kPa magnitude instead of a module range. For example, in psi it is
            // about 0.0145; i=1 gives 0.145 and i=2 gives 1.45, so the result is 2. In Pa it is
            // 100, which is above 1, so the result is 0.
            double s2Negative = Math.Abs(Core.Unit.Convert(-0.1, Core.PressureUnit.kPa, Controller.PressureUnit));
            if (double.IsNaN(s2Negative))
            {
                return 0;
            }
            if (s2Negative > 1d)
            {
                return 0;
            }

            for (int i = 0; i < 7; i++)
            {
                if ((s2Negative * Math.Pow(10, i)) > 1d)
                {
                    s2decimals += i;
                    break;
                }
            }
            if ((Controller.Digits - s2decimals) < 0)
            {
                return 0;
            }
            return s2decimals;
        }


        /// <summary>
        ///     获得double有效小数位数
        /// </summary>
        /// <param name="input"></param>
        /// <param name="maxDigits"></param>
        /// <returns></returns>
        internal static int GetDigits(double input, int maxDigits = 6)
        {
            // Counts how many times the fractional part must be multiplied by 10 to reach
            // magnitude 1, which is the position of the first non-zero decimal. For example,
            // 0.0025 goes to 0.025, 0.25 and 2.5, giving 3; 1.5 gives 1.
            if (double.IsNaN(input) || input == 0)
            {
                return 0;
            }

            // The cast truncates toward zero, so negative inputs keep a negative fraction and the
            // loop tests its absolute value; for example, -0.02 gives 2.
            double input_decimal = input - (int)input;
            if (input_decimal == 0)
            {
                return 0;
            }

            int count = 0;
            while (Math.Abs(input_decimal) < 1)
            {
                input_decimal *= 10;
                count++;
                // The loop stops once count exceeds maxDigits, so the result can reach maxDigits +
                // 1. For example, 1e-9 with the default of 6 returns 7.
                if (count > maxDigits) 
                    break;
            }
            return count;
        }

        /// <summary>
        /// Rounds to at least the requested digits. Values between -1 and 1 get extra digits when
        /// needed so that their first significant digit survives.
        /// </summary>
        internal static double GetDoubleRoundByCalculateDigits(double input, int digits,
            int maxDigits = 6, MidpointRounding midpoint = MidpointRounding.AwayFromZero)
        {
            if (double.IsNaN(input) || input == 0)
            {
                return 0;
            }

            // Values whose magnitude is above 1 always round to the requested digits. An input of
            // exactly ±1 goes through GetDigits, which returns 0, so it also rounds to digits.
            if (Math.Abs(input) > 1)
            {
                return Math.Round(input, digits, midpoint);
            }
            // For example, 0.00042 with digits 2 gives GetDigits = 4, so it rounds to 0.0004 and
            // not to 0.
            var calculateDigits = GetDigits(input, maxDigits);
            if (calculateDigits > digits)
            {
                return Math.Round(input, calculateDigits, midpoint);
            }
            return Math.Round(input, digits, midpoint);
        }

        /// <summary>
        /// Returns the larger of the caller's digits and the position of the first significant
        /// decimal, capped by GetDigits at 7. For example, 0.003 with digits 2 returns 3.
        /// </summary>
        internal static int GetMaxDigits(double input, int digits)
        {
            var calculateDigits = GetDigits(input, 6);
            if (calculateDigits > digits)
            {
                return calculateDigits;
            }
            return digits;
        }

        /// <summary>
        /// Same URV-in-kPa search as GetMaxUrvPressureFunctionalItem, except that it starts from
        /// the selected range item, so the selected item wins ties. A null module returns null.
        /// </summary>
        internal static Business.Pressure.PressureFunctionalItem? GetMaxUpperPFunctionItem(
            TelveriaPressureModule? pm)
        {
            if (pm == null) return null;
            Business.Pressure.PressureFunctionalItem maxPFunctionalItem = pm.Channel.SelectedPressureFunctionalItem;

            foreach (var pf in pm.Channel.PressureFunctionalItems)
            {
                Core.PressureUnit maxPUnit = maxPFunctionalItem.Range.Unit as Core.PressureUnit;
                Core.PressureUnit pUnit = pf.Range.Unit as Core.PressureUnit;

                //比较量程大小，将最大量程赋值给maxPFunctionalItem
                if (PressureUnit.ConverttoKPa(maxPFunctionalItem.Range.URV, maxPUnit) <
                    PressureUnit.ConverttoKPa(pf.Range.URV, pUnit))
                {
                    maxPFunctionalItem = pf;
                }
            }
            return maxPFunctionalItem;
        }

        /// <summary>
        /// 返回压力精度对应小数位数，小数位数为27点后第n位非0
        /// </summary>
        /// <param name="sourcePV"></param>
        /// <param name="sourceAccuracy"></param>
        /// <returns></returns>
        internal static int GetPressureDecmial(double sourcePV, double sourceAccuracy)
        {
            // Accuracy is a fraction of the reading. An accuracy of 1 or more, or NaN, gives 0
            // decimals.
            if (double.IsNaN(sourceAccuracy) || sourceAccuracy >= 1)
            {
                return (0);
            }
            // The absolute uncertainty decides the decimals. For example, PV 200 with accuracy
            // 0.0002 gives 0.04, which is 2 decimals.
            double needRoundValue = sourcePV * sourceAccuracy;
            return GetDigits(needRoundValue);
        }

        /// <summary>
        /// Finds how many decimals the same resolution needs in the target unit. It turns
        /// sourceDecimals into one step of that size, scaled by sourcePV, converts the step, and
        /// counts decimals with GetDigits, capped by GetDigits at 7.
        /// </summary>
        internal static int GetPressureConvertDecmial(double sourcePV, int sourceDecimals,
            Core.PressureUnit sourcePUnit, Core.PressureUnit destPUnit, int maxDecimals = 7)
        {
            //转化后精度和转换前精度相同
            if (sourcePUnit.Id == destPUnit.Id)
            {
                // Units are compared by Id, so an identical unit returns the incoming decimals
                // unchanged.
                return sourceDecimals;
            }
            // Zero or negative decimals always give 0, with no conversion.
            if (sourceDecimals <= 0)
            {
                return 0;
            }
            //当前测量值转化为单位压力的值
            double destCalPV = sourcePV / (Math.Pow(10, sourceDecimals));

            //将当前测量值转换  转化后的值
            double destCalConvertPV = Core.Unit.Convert(destCalPV, sourcePUnit, destPUnit);

            //转化后的值和转化前值判断差异
            return GetDigits(destCalConvertPV);
        }
    }

    /// <summary>
    ///     系统信息
    /// </summary>
    public class SystemInfo
    {
        /// <summary>
        ///     上电自检进度
        /// </summary>
        public int PowerOnSeflTestProgress { get; set; }
    }
}
