/*
 * Reads and writes the instrument's per-user settings as typed configuration objects, backed by
 * two static key/value stores: one filled from the default configuration tree and one from the
 * custom tree. Every getter starts from a freshly constructed object and looks up each key in the
 * custom store first, then the default store. It parses the text with TryParse and keeps the
 * constructor value whenever a key is missing or fails to parse. Every setter turns fields into
 * strings, writes them only into the custom store and then calls SaveConfig for that file.
 * LoadConfig, and LoadModule for module files, must fill the stores before getters can see stored
 * values.
 */
using IXVOTRA.ConfigCenter.Config.Communication.Remote;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXVOTRA.ConfigCenter.Config;
using Obdalio.Core;
using System.IO.Ports;
using IXVOTRA.Common.Enum;
using System.IO;
using IXVOTRA.Common;
using Obdalio.Business;
using System.ComponentModel;
using Obdalio.Business.Config;
using Obdalio.Core.Switch;
using System.Reflection;
using IXVOTRA.ConfigCenter.Config.Controller;
using IXVOTRA.ConfigCenter.Config.Electrical;
using Obdalio.Business.ProcessFunctions;

namespace IXVOTRA.ConfigCenter
{
    /// <summary>
    /// 用户配置管理类
    /// 在该类中实现了用户个性化配置(单位制,设备状态...) 的保存与提取。
    /// </summary>
    public class UserConfigManager : ConfigManager
    {
        #region AutoStepConfig

        /// <summary>
        /// Rebuilds the auto-step settings from the FM00_AQ16_AutoStepConfig file. Each key is
        /// applied on its own, so a file holding only some keys yields a mix of stored values and
        /// constructor defaults. Enum keys go through Enum.TryParse, which accepts either a member
        /// name or a number, and then Enum.IsDefined, so numeric text with no matching member is
        /// ignored rather than stored.
        /// </summary>
        public static AutoStepConfig GetAutoStepConfig()
        {
            AutoStepConfig config = new AutoStepConfig();
            ConfigFileName fileName = ConfigFileName.FM00_AQ16_AutoStepConfig;
            Setting setting = null;
            setting = GetSetting(fileName, "AutoStep_StepMode");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out StepMode stepModel) && Enum.IsDefined(typeof(StepMode), stepModel))
                {
                    config.StepMode = stepModel;
                }
            }

            setting = GetSetting(fileName, "AutoStep_TravelMode");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out TravelMode travelMode) && Enum.IsDefined(typeof(TravelMode), travelMode))
                {
                    config.TravelMode = travelMode;
                }
            }

            setting = GetSetting(fileName, "AutoStep_Cycles");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int cycles))
                {
                    config.Cycles = cycles;
                }
            }

            setting = GetSetting(fileName, "AutoStep_DwellTimeSeconds");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int dwellTimeSeconds))
                {
                    config.DwellTimeSeconds = dwellTimeSeconds;
                }
            }

            setting = GetSetting(fileName, "AutoStep_CyclesIntervalTimeSeconds");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int cyclesIntervalTimeSeconds))
                {
                    config.CyclesIntervalTimeSeconds = cyclesIntervalTimeSeconds;
                }
            }

            setting = GetSetting(fileName, "AutoStep_RangeLower_kPa");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double rangeLower_kPa))
                {
                    // double.TryParse accepts the culture's NaN symbol, so a stored NaN parses
                    // successfully. The lower bound then becomes 0 instead of NaN, while a missing
                    // or malformed value leaves the constructor default untouched.
                    config.RangeLower_kPa = double.IsNaN(rangeLower_kPa) ? 0 : rangeLower_kPa;
                }
            }

            setting = GetSetting(fileName, "AutoStep_RangeUpper_kPa");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double rangeUpper_kPa))
                {
                    // Same NaN handling as the lower bound, but the replacement is 100, so a
                    // stored NaN pair reads back as the range 0 to 100.
                    config.RangeUpper_kPa = double.IsNaN(rangeUpper_kPa) ? 100 : rangeUpper_kPa;
                }
            }

            setting = GetSetting(fileName, "AutoStep_PointCount");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int pointCount))
                {
                    config.PointCount = pointCount;
                }
            }

            setting = GetSetting(fileName, "AutoStep_PercentValue");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double percentValue))
                {
                    config.PercentValue = percentValue;
                }
            }

            setting = GetSetting(fileName, "AutoStep_StepValue");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double stepValue))
                {
                    // The stored key is AutoStep_StepValue while the property is StepValue_kPa.
                    // SetAutoStepConfig writes under the same key, so both sides must be renamed
                    // together.
                    config.StepValue_kPa = stepValue;
                }
            }
            setting = GetSetting(fileName, "AutoStep_CustomPoints_kPa");
            if (setting != null)
            {
                List<double> points = new List<double>();
                // Splits the comma list and keeps only entries that parse, e.g. "10,25.5,abc"
                // gives [10, 25.5]. Both this parse and the string.Join in SetAutoStepConfig
                // format numbers with the current culture.
                setting.Value.Split(',').ToList().ForEach(o =>
                {
                    if (double.TryParse(o, out double p))
                    {
                        points.Add(p);
                    }
                });
                // An empty stored value splits into one empty entry that fails to parse, so points
                // stays empty and the constructor's list is kept instead of being replaced by an
                // empty one.
                if (points.Count > 0)
                {
                    config.CustomPoints_kPa = points;
                }
            }

            return config;
        }

        /// <summary>
        /// Writes all eleven auto-step keys into the custom store and then saves
        /// FM00_AQ16_AutoStepConfig once; the save's result is discarded. StepMode and TravelMode
        /// are stored as their integer values, which Enum.TryParse in GetAutoStepConfig accepts as
        /// numeric text.
        /// </summary>
        public static void SetAutoStepConfig(AutoStepConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ16_AutoStepConfig;
            SetSetting(fileName, "AutoStep_StepMode", ((int)config.StepMode).ToString());
            SetSetting(fileName, "AutoStep_TravelMode", ((int)config.TravelMode).ToString());
            SetSetting(fileName, "AutoStep_Cycles", config.Cycles.ToString());
            SetSetting(fileName, "AutoStep_DwellTimeSeconds", config.DwellTimeSeconds.ToString());
            SetSetting(fileName, "AutoStep_CyclesIntervalTimeSeconds", config.CyclesIntervalTimeSeconds.ToString());
            SetSetting(fileName, "AutoStep_RangeLower_kPa", config.RangeLower_kPa.ToString());
            SetSetting(fileName, "AutoStep_RangeUpper_kPa", config.RangeUpper_kPa.ToString());
            SetSetting(fileName, "AutoStep_PointCount", config.PointCount.ToString());
            SetSetting(fileName, "AutoStep_PercentValue", config.PercentValue.ToString());
            SetSetting(fileName, "AutoStep_StepValue", config.StepValue_kPa.ToString());
            // An empty points list is stored as an empty string, which GetAutoStepConfig treats as
            // a reason to keep its default list.
            SetSetting(fileName, "AutoStep_CustomPoints_kPa", string.Join(",", config.CustomPoints_kPa));
            SaveConfig(fileName);
        }
        #endregion

        #region ProtocolConfig

        /// <summary>
        /// Only a non-empty stored name replaces the constructor's Selected value. An empty value
        /// in the custom store still shadows any default-store value, because GetSetting stops at
        /// the first store that has the key, and that empty text is then ignored.
        /// </summary>
        public static ProtocolConfig GetProtocolConfig()
        {
            ProtocolConfig config = new ProtocolConfig();
            Setting setting = null;
            ConfigFileName fileName = ConfigFileName.FM00_AQ09_ProtocolConfig;
            setting = GetSetting(fileName, "Protocol_Selected");
            if (setting != null)
            {
                if(!string.IsNullOrEmpty(setting.Value))
                    config.Selected = setting.Value;
            }
            return config;
        }

        /// <summary>
        /// Stores Selected verbatim, so an empty name written here reads back as the constructor
        /// default.
        /// </summary>
        public static void SetProtocolConfig(ProtocolConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ09_ProtocolConfig;
            SetSetting(fileName, "Protocol_Selected", config.Selected);
            SaveConfig(fileName);
        }

        #endregion

        #region RS232Config

        /// <summary>
        /// Builds serial-port settings from FM00_AQ08_RS232Config. BaudRate and DataBits accept any
        /// integer text without a range check, while StopBits and Parity use the System.IO.Ports
        /// enums and must name a defined member.
        /// </summary>
        public static RS232Config GetRS232Config()
        {
            RS232Config config = new RS232Config();
            Setting setting = null;
            ConfigFileName fileName = ConfigFileName.FM00_AQ08_RS232Config;
            setting = GetSetting(fileName, "RS232_BaudRate");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int baudRate))
                {
                    config.BaudRate = baudRate;
                }
            }
            setting = GetSetting(fileName, "RS232_DataBits");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int dataBits))
                {
                    config.DataBits = dataBits;
                }
            }
            setting = GetSetting(fileName, "RS232_StopBits");
            if (setting != null)
            {
                // Besides being defined, the stop-bits value must not be 0, which is StopBits.None
                // and is not accepted by SerialPort as a setting. A stored 0 or None therefore
                // leaves the default in place.
                if (Enum.TryParse(setting.Value, out StopBits stopBitsEnum) &&
                    Enum.IsDefined(stopBitsEnum) &&
                    (int)(stopBitsEnum) != 0)
                {
                    config.COMStopBits = stopBitsEnum;
                }
            }
            setting = GetSetting(fileName, "RS232_Parity");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out Parity parity) && Enum.IsDefined(parity))
                {
                    config.COMParity = parity;
                }
            }
            return config;
        }

        /// <summary>
        /// Enums are written as integers, e.g. StopBits.Two is stored as 2 and Parity.Even as 2.
        /// GetRS232Config parses those numbers back through Enum.TryParse.
        /// </summary>
        public static void SetRS232Config(RS232Config config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ08_RS232Config;
            SetSetting(fileName, "RS232_BaudRate", config.BaudRate.ToString());
            SetSetting(fileName, "RS232_DataBits", config.DataBits.ToString());
            SetSetting(fileName, "RS232_StopBits", ((int)config.COMStopBits).ToString());
            SetSetting(fileName, "RS232_Parity", ((int)config.COMParity).ToString());
            SaveConfig(fileName);
        }

        #endregion

        #region CloudServiceConfig
        /// <summary>
        /// Enable is written as True or False by bool.ToString, which bool.TryParse in
        /// GetCloudServiceConfig reads back case-insensitively. The result of SaveConfig is not
        /// returned.
        /// </summary>
        public static void SetCloudServiceConfig(CloudServiceConfig config)
        {
            ConfigFileName fileName = ConfigFileName.CloudService;
            SetSetting(fileName, "CloudService_Enable", config.Enable.ToString());
            SetSetting(fileName, "CloudService_Group", config.GroupName);
            SetSetting(fileName, "CloudService_Tenant", config.TenantName);
            SaveConfig(fileName);
        }


        /// <summary>
        /// Tenant and group names are copied as stored, including an empty string.
        /// GetProtocolConfig differs here, because it ignores empty values.
        /// </summary>
        public static CloudServiceConfig GetCloudServiceConfig()
        {
            CloudServiceConfig config = new CloudServiceConfig();
            Setting setting = null;
            ConfigFileName fileName = ConfigFileName.CloudService;
            setting = GetSetting(fileName, "CloudService_Enable");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enable))
                {
                    config.Enable = enable;
                }
            }
            setting = GetSetting(fileName, "CloudService_Tenant");
            if (setting != null)
            {
                config.TenantName = setting.Value;
            }
            setting = GetSetting(fileName, "CloudService_Group");
            if (setting != null)
            {
                config.GroupName = setting.Value;
            }
            return config;
        }
        #endregion

        #region WLAN
        #region WLANConfig
        /// <summary>
        /// Reads the WLAN switch and the last network name from FM00_AQ07_WLANConfig. The name is
        /// taken verbatim, while Enable needs text that bool.TryParse accepts.
        /// </summary>
        public static WLANConfig GetWALNConfig()
        {
            WLANConfig config = new WLANConfig();
            Setting setting = null;
            ConfigFileName fileName = ConfigFileName.FM00_AQ07_WLANConfig;
            setting = GetSetting(fileName, "WLAN_Enable");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enable)) config.Enable = enable;
            }

            setting = GetSetting(fileName, "WLAN_LastConnectWifiName");
            if (setting != null)
            {
                config.LastConnectWifiName = setting.Value;
            }
            return config;
        }

        /// <summary>
        /// Pairs with GetWALNConfig; both use the keys WLAN_Enable and WLAN_LastConnectWifiName in
        /// FM00_AQ07_WLANConfig.
        /// </summary>
        public static void SetWLANConfig(WLANConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ07_WLANConfig;
            SetSetting(fileName, "WLAN_Enable", config.Enable.ToString());
            SetSetting(fileName, "WLAN_LastConnectWifiName", config.LastConnectWifiName);
            SaveConfig(fileName);
        }

        #endregion
        #endregion
        #region GPIBConfig

        /// <summary>
        /// Only the GPIB address is kept, and any integer text is accepted with no range check.
        /// </summary>
        public static GPIBConfig GetGPIBConfig()
        {
            GPIBConfig config = new GPIBConfig();
            Setting setting = null;
            ConfigFileName fileName = ConfigFileName.FM00_AQ10_GPIBConfig;
            setting = GetSetting(fileName, "GPIB_Address");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int address)) config.Address = address;
            }
            return config;
        }

        /// <summary>
        /// Returns SaveConfig's result, so the caller can tell whether the file was written;
        /// several other setters here discard it.
        /// </summary>
        public static bool SetGPIBConfig(GPIBConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ10_GPIBConfig;
            SetSetting(fileName, "GPIB_Address", config.Address.ToString());
            return SaveConfig(fileName);
        }

        #endregion

        #region RemoteConfig

        /// <summary>
        /// Persists every public property of the concrete config type through reflection, so adding
        /// a property to a remote-config class adds a key automatically. The target file is the
        /// ConfigFileName member whose name equals config.ProtocolType, and Enum.Parse throws
        /// ArgumentException when no member matches. A null config returns false without touching
        /// either store.
        /// </summary>
        public static bool SetRemoteConfig(RemoteConfigBase config)
        {
            if (config == null) return false;
            Type type = config.GetType();
            PropertyInfo[] props = type.GetProperties();
            ConfigFileName fileName = Enum.Parse<ConfigFileName>(config.ProtocolType);
            foreach (var prop in props)
            {
                // The format puts the type name first: a property Port on a type named
                // SerialRemoteConfig gives the key SerialRemoteConfig_Port. Renaming either the
                // class or the property changes the key, and GetRemoteConfig then no longer finds
                // the earlier stored value.
                string key = string.Format("{1}_{0}", prop.Name, type.Name);
                SetSetting(fileName, key, prop.GetValue(config).ToString());
            }
            return SaveConfig(fileName);
        }

        /// <summary>
        /// Creates the protocol-specific instance through RemoteConfigFactory, casts it to T with
        /// as, and then fills each property whose key exists in either store. Keys follow the same
        /// TypeName_PropertyName scheme as SetRemoteConfig, and the file again comes from
        /// ProtocolType, so both methods meet only when used with the same concrete type.
        /// </summary>
        public static T GetRemoteConfig<T>(RemoteProtocolEnum protocol) where T : RemoteConfigBase
        {
            T config = RemoteConfigFactory.GetInstance(protocol) as T;
            Type type = config.GetType();
            PropertyInfo[] props = type.GetProperties();
            ConfigFileName fileName = Enum.Parse<ConfigFileName>(config.ProtocolType);
            foreach (var prop in props)
            {
                string key = string.Format("{1}_{0}", prop.Name, type.Name);
                Setting setting = GetSetting(fileName, key);
                if (setting != null)
                {
                    // The stored text is assigned as a string, with no conversion to the
                    // property's type.
                    prop.SetValue(config, setting.Value);
                }
            }
            return config;
        }

        #endregion

        #region ControllerConfig

        /// <summary>
        /// Assembles the controller's main settings from FM00_AQ02_ControllerConfig. That same file
        /// also holds the slew-rate, vent slew-rate, target-limit, stability, manual-step,
        /// height-correction, tare, volume-option and vent-convert keys, which are kept apart only
        /// by their key prefixes.
        /// </summary>
        public static IXVOTRA.ConfigCenter.Config.ControllerConfig GetControllerConfig()
        {
            IXVOTRA.ConfigCenter.Config.ControllerConfig config = new IXVOTRA.ConfigCenter.Config.ControllerConfig();
            Setting setting = null;
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            setting = GetSetting(fileName, "Controller_PressureType");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out PressureType pressureType)) config.PressureType = pressureType;
            }
            setting = GetSetting(fileName, "Controller_ControllerMode");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out ControlWorkingPattern controllerMode) && Enum.IsDefined(controllerMode))
                {
                    config.ControllerMode = controllerMode;
                }
            }
            setting = GetSetting(fileName, "Controller_RangeSelectionMode");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out RangeSelectionMode rangeSelectionMode) && Enum.IsDefined(rangeSelectionMode))
                {
                    config.RangeSelectionMode = rangeSelectionMode;
                }
            }
            setting = GetSetting(fileName, "Controller_IsAutoZero");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool isAutoZero)) config.IsAutoZero = isAutoZero;
            }
            setting = GetSetting(fileName, "Controller_AuxiliaryInfo");
            if (setting != null)
            {
                // The list is rebuilt from the comma-separated text with no filtering. An empty
                // stored value yields a one-element list holding an empty string, and a,,b keeps
                // the empty middle entry.
                config.AuxiliaryInfo = setting.Value.Split(',').ToList();
            }
            setting = GetSetting(fileName, "Controller_VentPressure");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double ventPressure_kPa))
                {
                    config.VentPressure_kPa = ventPressure_kPa;
                }
            }
            setting = GetSetting(fileName, "Controller_ZeroPointCtrlStrategy");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out ZeroPointControlStrategy zeroPointCtrlStrategy) &&
                    Enum.IsDefined(zeroPointCtrlStrategy))
                {
                    config.ZeroPointCtrlStrategy = zeroPointCtrlStrategy;
                }
            }
            setting = GetSetting(fileName, "Controller_FixedATMPV");
            if (setting != null)
            {
                // Parsed as float, so the value keeps only about seven significant digits,
                // whatever precision was written.
                if (float.TryParse(setting.Value, out float fixedATMPV)) config.FixedATMPV_kPa_Abs = fixedATMPV;
            }
            setting = GetSetting (fileName, "Controller_MuteControlEnable");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool muteControlEnable))
                {
                    config.MuteControlEnable = muteControlEnable;
                }
            }
            setting = GetSetting(fileName, "Controller_PMFilterEnable");
            if (setting != null)
            {
                if (bool.TryParse (setting.Value, out bool pmFilterEnable))
                {
                    config.PMFilterEnable = pmFilterEnable;
                }
            }
            setting = GetSetting(fileName, "Controller_PMFilterSeconds");
            if (setting != null)
            {
                if (int.TryParse (setting.Value, out int pmFilterSeconds))
                {
                    config.PMFilterSeconds = pmFilterSeconds;
                }
            }
            setting = GetSetting (fileName, "Controller_OilZeroReturnerLimitPressurekPa");
            if (setting != null)
            {
                if (double.TryParse (setting.Value, out double oilZeroReturnerLimitPressurekPa))
                {
                    config.OilZeroReturnerLimitPressurekPa = oilZeroReturnerLimitPressurekPa;
                }
            }
            setting = GetSetting(fileName, "Controller_WaterZeroReturnerLimitPressurekPa");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double waterZeroReturnerLimitPressurekPa))
                {
                    config.WaterZeroReturnerLimitPressurekPa = waterZeroReturnerLimitPressurekPa;
                }
            }
            setting = GetSetting(fileName, "Controller_SetPointStrategy");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out SetPointStrategy setPointStrategy) && 
                    Enum.IsDefined(setPointStrategy))
                {
                    config.SetPointStrategy = setPointStrategy;
                }
            }
            return config;
        }

        /// <summary>
        /// Writes all fourteen controller keys and returns SaveConfig's result. PressureType,
        /// RangeSelectionMode and ControllerMode are written by name, while ZeroPointCtrlStrategy
        /// and SetPointStrategy are written as integers; Enum.TryParse in GetControllerConfig reads
        /// both forms.
        /// </summary>
        public static bool SetControllerConfig(IXVOTRA.ConfigCenter.Config.ControllerConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            SetSetting(fileName, "Controller_PressureType", config.PressureType.ToString());
            SetSetting(fileName, "Controller_RangeSelectionMode", config.RangeSelectionMode.ToString());
            SetSetting(fileName, "Controller_IsAutoZero", config.IsAutoZero.ToString());
            SetSetting(fileName, "Controller_ControllerMode", config.ControllerMode.ToString());
            // Joined with a comma, and GetControllerConfig splits on the same comma, so an entry
            // that itself contains a comma comes back as several entries.
            SetSetting(fileName, "Controller_AuxiliaryInfo", string.Join(',', config.AuxiliaryInfo));
            SetSetting(fileName, "Controller_VentPressure", config.VentPressure_kPa.ToString());
            SetSetting(fileName, "Controller_ZeroPointCtrlStrategy", ((int)config.ZeroPointCtrlStrategy).ToString());
            SetSetting(fileName, "Controller_FixedATMPV", config.FixedATMPV_kPa_Abs.ToString());
            SetSetting(fileName, "Controller_MuteControlEnable", config.MuteControlEnable.ToString());
            SetSetting(fileName, "Controller_PMFilterEnable", config.PMFilterEnable.ToString());
            SetSetting(fileName, "Controller_PMFilterSeconds", config.PMFilterSeconds.ToString());
            SetSetting(fileName, "Controller_OilZeroReturnerLimitPressurekPa", config.OilZeroReturnerLimitPressurekPa.ToString());
            SetSetting(fileName, "Controller_WaterZeroReturnerLimitPressurekPa", config.WaterZeroReturnerLimitPressurekPa.ToString());
            SetSetting(fileName, "Controller_SetPointStrategy", ((int)config.SetPointStrategy).ToString());
            return SaveConfig(fileName);
        }

        #endregion

        #region SlewRateConfig
        /// <summary>
        /// Reads the controller slew rate under the SlewRate_ prefix. The type is a byte, so text
        /// outside 0 to 255 fails to parse and the default is kept.
        /// </summary>
        public static SlewRateConfig GetControllerSlewRateConfig()
        {
            SlewRateConfig config = new SlewRateConfig();
            Setting setting = null;
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            setting = GetSetting(fileName, "SlewRate_SlewRateType");
            if (setting != null)
            {
                if (byte.TryParse(setting.Value, out byte slewRateType)) config.SlewRateType = slewRateType;
            }
            setting = GetSetting(fileName, "SlewRate_SlewRatekPaPerSeconds");
            if (setting != null)
            { 
                if (double.TryParse(setting.Value, out double slewRatekPaPerSeconds)) config.SlewRatekPaPerSeconds = slewRatekPaPerSeconds;
            }
            return config;
        }

        public static void SetControllerSlewRateConfig(SlewRateConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            SetSetting(fileName, "SlewRate_SlewRateType", config.SlewRateType.ToString());
            SetSetting(fileName, "SlewRate_SlewRatekPaPerSeconds", config.SlewRatekPaPerSeconds.ToString());
            SaveConfig(fileName);
        }
        #endregion

        #region VentSlewRateConfig
        /// <summary>
        /// Shares the SlewRateConfig type with GetControllerSlewRateConfig but reads VentSlewRate_
        /// keys. It presets type 1 and a rate of 1000 before the lookups, so those values apply
        /// whenever a key is missing or unparsable, whatever the SlewRateConfig constructor sets.
        /// </summary>
        public static SlewRateConfig GetVentSlewRateConfig()
        {
            SlewRateConfig config = new SlewRateConfig();
            Setting setting = null;
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            config.SlewRateType = 1;
            setting = GetSetting(fileName, "VentSlewRate_SlewRateType");
            if (setting != null)
            {
                if (byte.TryParse(setting.Value, out byte slewRateType)) config.SlewRateType = slewRateType;
            }
            config.SlewRatekPaPerSeconds = 1000;//初始化
            setting = GetSetting(fileName, "VentSlewRate_SlewRatekPaPerSeconds");
            if(setting != null)
            {
                if(double.TryParse(setting.Value, out double slewRatekPaPerSeconds)) config.SlewRatekPaPerSeconds = slewRatekPaPerSeconds;
            }
            return config;
        }
        /// <summary>
        /// Writes the vent pair into the controller file beside the ordinary slew-rate keys. The
        /// two pairs never overwrite each other because their prefixes differ.
        /// </summary>
        public static void SetVentSlewRateConfig(SlewRateConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            SetSetting(fileName, "VentSlewRate_SlewRateType", config.SlewRateType.ToString());
            SetSetting(fileName, "VentSlewRate_SlewRatekPaPerSeconds", config.SlewRatekPaPerSeconds.ToString());
            SaveConfig(fileName);
        }
        #endregion

        #region TargetLimitConfig
        /// <summary>
        /// Reads the enable flag and both bounds independently. Each missing or unparsable bound
        /// keeps its constructor value, whatever happens to the others.
        /// </summary>
        public static TargetLimitConfig GetControllerTargetLimitConfig()
        {
            TargetLimitConfig config = new TargetLimitConfig();
            Setting setting = null;
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            setting = GetSetting(fileName, "TargetLimit_Enable");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enable)) config.Enabled = enable;
            }
            setting = GetSetting(fileName, "TargetLimit_Lrv_kPa_G");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double lrv_kPaG)) config.Lrv_kPa_G = lrv_kPaG;
            }
            setting = GetSetting(fileName, "TargetLimit_Urv_kPa_G");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double urv_kPaG)) config.Urv_kPa_G = urv_kPaG;
            }
            return config;
        }

        /// <summary>
        /// Enabled is written under TargetLimit_Enable, the key the getter reads, so the key and
        /// property names differ by design on both sides.
        /// </summary>
        public static void SetControllerTargetLimitConfig(TargetLimitConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            SetSetting(fileName, "TargetLimit_Enable", config.Enabled.ToString());
            SetSetting(fileName, "TargetLimit_Lrv_kPa_G", config.Lrv_kPa_G.ToString());
            SetSetting(fileName, "TargetLimit_Urv_kPa_G", config.Urv_kPa_G.ToString());
            SaveConfig(fileName);
        }

        #endregion

        #region StabilityConfig

        /// <summary>
        /// Delegates to the shared string-keyed reader, using the controller file's enum name as
        /// the store key; the enum overloads of GetSetting produce that same key.
        /// </summary>
        public static StabilityConfig GetControllerStabilityConfig()
        {
            return GetStabilityConfig(ConfigFileName.FM00_AQ02_ControllerConfig.ToString());
        }

        /// <summary>
        /// Passes no file path, so SetSetting derives the controller file's path through
        /// GetFilePath for each key.
        /// </summary>
        public static void SetControllerStabilityConfig(StabilityConfig config)
        {
            SetStabilityConfig(ConfigFileName.FM00_AQ02_ControllerConfig.ToString(), config);
        }

        /// <summary>
        /// Shared by the controller and pressure-module stability settings. fileName is the store
        /// key: either a ConfigFileName name or a ModuleConfigParam.GetFileName result. All keys
        /// carry the Stability_ prefix, so identical key names live in several files.
        /// </summary>
        static StabilityConfig GetStabilityConfig(string fileName)
        {
            StabilityConfig config = new StabilityConfig();
            Setting setting = null;
            setting = GetSetting(fileName, "Stability_Enable");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enable)) config.Enable = enable;
            }
            setting = GetSetting(fileName, "Stability_StabilityType");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out StabilityType stabilityType)) config.StabilityType = stabilityType;
            }
            setting = GetSetting(fileName, "Stability_IsStabilityValueInPercent");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool isStabilityValueInPercent)) config.IsStabilityValueInPercent = isStabilityValueInPercent;
            }
            setting = GetSetting(fileName, "Stability_StabilityValueInPercent");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double stabilityValueInPercent)) config.StabilityValueInPercent = stabilityValueInPercent;
            }
            setting = GetSetting(fileName, "Stability_StabilityValue");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double stabilityValue)) config.StabilityValue = stabilityValue;
            }
            // StabilityUnit has three outcomes. A missing key gives kPa, and an id whose lookup
            // returns Unit.Empty also gives kPa. Text that is not an integer leaves the
            // constructor's unit untouched.
            setting = GetSetting(fileName, "Stability_StabilityUnit");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int unitId))
                {
                    config.StabilityUnit = Units.GetUnitById(unitId);

                    if (config.StabilityUnit == Unit.Empty) config.StabilityUnit = PressureUnit.kPa;
                }
            }
            else
            {
                config.StabilityUnit = PressureUnit.kPa;
            }   
            setting = GetSetting(fileName, "Stability_StabilityTimeSeconds");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int stabilityTimeSeconds)) config.StabilityTimeSeconds = stabilityTimeSeconds;
            }
            return config;
        }

        /// <summary>
        /// Writes the seven Stability_ keys into the custom store and saves the file by name.
        /// filePath is handed to every SetSetting call: when it is null, SetSetting builds a path
        /// from the file name, while module callers pass the path under the Module directory
        /// instead.
        /// </summary>
        static void SetStabilityConfig(string fileName, StabilityConfig config, Lazy<string> filePath = null)
        {
            SetSetting(fileName, "Stability_Enable", config.Enable.ToString(), filePath);
            SetSetting(fileName, "Stability_StabilityType", config.StabilityType.ToString(), filePath);
            SetSetting(fileName, "Stability_IsStabilityValueInPercent", config.IsStabilityValueInPercent.ToString(), filePath);
            SetSetting(fileName, "Stability_StabilityValueInPercent", config.StabilityValueInPercent.ToString(), filePath);
            SetSetting(fileName, "Stability_StabilityValue", config.StabilityValue.ToString(), filePath);
            // The unit is stored by its numeric Id, matching the int.TryParse and
            // Units.GetUnitById pair in GetStabilityConfig.
            SetSetting(fileName, "Stability_StabilityUnit", config.StabilityUnit.Id.ToString(), filePath);
            SetSetting(fileName, "Stability_StabilityTimeSeconds", config.StabilityTimeSeconds.ToString(), filePath);
            SaveConfig(fileName);
        }
        #endregion


        #region ManualStepConfig

        /// <summary>
        /// Reads manual stepping settings from the controller file. StepMode must be a defined
        /// member, while the index and step value accept any parsable number.
        /// </summary>
        public static ManualStepConfig GetControllerManualStepConfig()
        {
            ManualStepConfig config = new ManualStepConfig();
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            Setting setting = null;
            setting = GetSetting(fileName, "ManualStep_StepMode");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out StepMode stepModel) && Enum.IsDefined(typeof(StepMode), stepModel))
                {
                    config.ManualStepMode = stepModel;
                }
            }

            setting = GetSetting(fileName, "ManualStep_ValueModeStepValueKPa");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double stepValue))
                {
                    config.ValueModeStepValueKPa = stepValue;
                }
            }

            setting = GetSetting(fileName, "ManualStep_CustomPointIndex");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int index))
                {
                    config.CustomPointIndex = index;
                }
            }

            setting = GetSetting(fileName, "ManualStep_CustomPoints_kPa");
            if (setting != null)
            {

                // Points are grouped: semicolons separate groups and commas separate values within
                // a group, e.g. 10,20;30,x; gives [[10, 20], [30]]. Empty groups from doubled or
                // trailing semicolons are dropped by RemoveEmptyEntries, but a group whose values
                // all fail to parse still adds an empty inner list.
                if (!string.IsNullOrEmpty(setting.Value))
                {
                    List<List<double>> listPoint = new List<List<double>>();
                    setting.Value.Split(";", StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(o =>
                    {
                        List<double> point = new List<double>();
                        o.Split(",", StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(p =>
                        {
                            if (double.TryParse(p, out double value))
                            {
                                point.Add(value);
                            }
                        });
                        listPoint.Add(point);
                    });

                    // An empty value is already filtered out above, so this guard matters for text
                    // made only of semicolons, such as ;; which splits into nothing and leaves the
                    // constructor's list in place.
                    if (listPoint.Count > 0)
                    {
                        config.CustomPoints_kPa = listPoint;
                    }
                }

            }
            return config;
        }

        /// <summary>
        /// CustomPoints_kPaToString on the config produces the stored text that
        /// GetControllerManualStepConfig splits back into groups, so its separators must stay in
        /// step with that reader.
        /// </summary>
        public static void SetControllerManualStepConfig(ManualStepConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            SetSetting(fileName, "ManualStep_StepMode", ((int)config.ManualStepMode).ToString());
            SetSetting(fileName, "ManualStep_ValueModeStepValueKPa", config.ValueModeStepValueKPa.ToString());
            SetSetting(fileName, "ManualStep_CustomPointIndex", config.CustomPointIndex.ToString());
            SetSetting(fileName, "ManualStep_CustomPoints_kPa", config.CustomPoints_kPaToString());
            SaveConfig(fileName);
        }
        #endregion

        #region HeightCorrectionConfig

        /// <summary>
        /// Reads height-correction inputs from the controller file. Unlike the stability and tare
        /// readers, the temperature unit has no kPa-style fallback: any parsed id is assigned
        /// whatever Units.GetUnitById returns for it.
        /// </summary>
        public static HeightCorrectionConfig GetHeightCorrectionConfig()
        {
            HeightCorrectionConfig config = new HeightCorrectionConfig();
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            Setting setting = GetSetting(fileName, "HeightCorrection_Enable");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enable)) config.Enable = enable;
            }

            setting = GetSetting(fileName, "HeightCorrection_UnitsType");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out UnitsType unitsType)) config.UnitsType = unitsType;
            }

            setting = GetSetting(fileName, "HeightCorrection_Density");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double density)) config.Density = density;
            }

            setting = GetSetting(fileName, "HeightCorrection_Gravity");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double gravity)) config.Gravity = gravity;
            }

            setting = GetSetting(fileName, "HeightCorrection_Height");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double height)) config.Height = height;
            }

            setting = GetSetting(fileName, "HeightCorrection_TemperatureValue");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double temperatureValue))
                {
                    config.TemperatureValue = temperatureValue;
                }
            }

            setting = GetSetting(fileName, "HeightCorrection_TemperatureUnit");
            if (setting != null)
            {
                if(int.TryParse (setting.Value, out int temperatureUnitId))
                {
                    config.TemperatureUnit = Units.GetUnitById(temperatureUnitId);
                }
            }
            return config;
        }

        /// <summary>
        /// Writes seven HeightCorrection_ keys. UnitsType goes out by name and the temperature unit
        /// by Id, the forms the getter parses.
        /// </summary>
        public static void SetHeightCorrectionConfig(HeightCorrectionConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            SetSetting(fileName, "HeightCorrection_Enable", config.Enable.ToString());
            SetSetting(fileName, "HeightCorrection_UnitsType", config.UnitsType.ToString());
            SetSetting(fileName, "HeightCorrection_Density", config.Density.ToString());
            SetSetting(fileName, "HeightCorrection_Gravity", config.Gravity.ToString());
            SetSetting(fileName, "HeightCorrection_Height", config.Height.ToString());
            SetSetting(fileName, "HeightCorrection_TemperatureValue", config.TemperatureValue.ToString());
            SetSetting(fileName, "HeightCorrection_TemperatureUnit", config.TemperatureUnit.Id.ToString());
            SaveConfig(fileName);
        }
        #endregion
        #region TareConfig

        /// <summary>
        /// The tare unit falls back to kPa both when the key is missing and when the resulting unit
        /// is Unit.Empty. The Empty test also runs when the stored id fails to parse, so a
        /// constructor unit of Unit.Empty is replaced as well.
        /// </summary>
        public static TareConfig GetTareConfig()
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            TareConfig config = new TareConfig();
            Setting setting = GetSetting(fileName, "Tare_Enable");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enable)) config.Enable = enable;
            }

            setting = GetSetting(fileName, "Tare_TareValue");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double tareValue)) config.TareValue = tareValue;
            }

            setting = GetSetting(fileName, "Tare_Unit");
            if(setting != null)
            {
                if(int.TryParse(setting.Value,out int unitId))
                {
                    config.Unit =Units.GetUnitById(unitId);
                }
                if (config.Unit == Unit.Empty)
                {
                    config.Unit = PressureUnit.kPa;
                }
            }
            else
            {
                config.Unit = PressureUnit.kPa;
            }
            return config;
        }

        /// <summary>
        /// Stores the unit by Id so GetTareConfig can look it up again through Units.GetUnitById.
        /// </summary>
        public static void SetTareConfig(TareConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            SetSetting(fileName, "Tare_Enable", config.Enable.ToString());
            SetSetting(fileName, "Tare_TareValue", config.TareValue.ToString());
            SetSetting(fileName, "Tare_Unit", config.Unit.Id.ToString());
            SaveConfig(fileName);
        }

        #endregion
        #region VolumeOptionConfig

        /// <summary>
        /// The volume type must be a defined VesselVolumeType member, while the fixed volume
        /// accepts any integer text.
        /// </summary>
        public static VolumeOptionConfig GetVolumeOptionConfig()
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            VolumeOptionConfig config = new VolumeOptionConfig();
            Setting setting = null;
            setting = GetSetting(fileName, "VolumeOption_VolumeType");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out VesselVolumeType volumeType) && Enum.IsDefined(typeof(VesselVolumeType), volumeType))
                    config.VolumeType = volumeType;
            }
            setting = GetSetting(fileName, "VolumeOption_VolumeML_Fixed");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int mlFixed)) config.VolumeML_Fixed = mlFixed;
            }
            return config;
        }

        /// <summary>
        /// VolumeType is written as its integer value, which the getter parses back as numeric enum
        /// text.
        /// </summary>
        public static void SetVolumeOptionConfig(VolumeOptionConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            SetSetting(fileName, "VolumeOption_VolumeType", ((int)config.VolumeType).ToString());
            SetSetting(fileName, "VolumeOption_VolumeML_Fixed", config.VolumeML_Fixed.ToString());
            SaveConfig(fileName);
        }

        #endregion

        #region VentConvertMeasureConfig

        /// <summary>
        /// Reads the enable flag and the integer dwell seconds for the vent-convert option; each
        /// value falls back to its default independently.
        /// </summary>
        public static VentConvertMeasureConfig GetVentConvertMeasureConfig()
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            VentConvertMeasureConfig config = new VentConvertMeasureConfig();
            Setting setting = GetSetting(fileName, "VentConvertMeasure_Enable");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enable))
                {
                    config.Enable = enable;
                }
            }
            setting = GetSetting(fileName, "VentConvertMeasure_DwellSeconds");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int dwellSeconds))
                {
                    config.DwellSeconds = dwellSeconds;
                }
            }
            return config;
        }

        public static void SetVentConvertMeasureConfig(VentConvertMeasureConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ02_ControllerConfig;
            SetSetting(fileName, "VentConvertMeasure_Enable", config.Enable.ToString());
            SetSetting(fileName, "VentConvertMeasure_DwellSeconds", config.DwellSeconds.ToString());
            SaveConfig(fileName);
        }

       #endregion
        #region RangeSelectionConfig

        /// <summary>
        /// Reads four integer logic ids from FM00_AQ03_CtrlModelSelectCfg rather than the
        /// controller file. Its keys have no section prefix, and each missing or non-integer id
        /// keeps its constructor value.
        /// </summary>
        public static RangeSelectionConfig GetRangeSelectionConfig()
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ03_CtrlModelSelectCfg;
            RangeSelectionConfig config = new RangeSelectionConfig();
            Setting setting = GetSetting(fileName, "ManualMode_IPMH_LogicId");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int iPMH_LogicId)) config.ManualMode_IPMH_LogicId = iPMH_LogicId;
            }
            setting = GetSetting(fileName, "ManualMode_IPML_LogicId");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int iPML_LogicId)) config.ManualMode_IPML_LogicId = iPML_LogicId;
            }
            setting = GetSetting(fileName, "ManualMode_Ext_LogicId");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int ext_LogicId)) config.ManualMode_Ext_LogicId = ext_LogicId;
            }
            setting = GetSetting(fileName, "CtrlModuleLogicId");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int ctrlModuleLogicId)) config.CtrlModuleLogicId = ctrlModuleLogicId;
            }

            return config;
        }

        /// <summary>
        /// Writes the same four keys that GetRangeSelectionConfig reads. Their order here has no
        /// effect, because each key is addressed by name.
        /// </summary>
        public static void SetRangeSelectionConfig(RangeSelectionConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ03_CtrlModelSelectCfg;

            SetSetting(fileName, "ManualMode_IPML_LogicId", config.ManualMode_IPML_LogicId.ToString());
            SetSetting(fileName, "ManualMode_IPMH_LogicId", config.ManualMode_IPMH_LogicId.ToString());
            SetSetting(fileName, "ManualMode_Ext_LogicId", config.ManualMode_Ext_LogicId.ToString());
            SetSetting(fileName, "CtrlModuleLogicId", config.CtrlModuleLogicId.ToString());

            SaveConfig(fileName);
        }
        #endregion
        #region  配置加载
        /// <summary>
        /// 加载配置
        /// </summary>
        public static void LoadConfig()
        {
            // Each subfolder is loaded twice: the default tree into _UserConfigs_Default and the
            // custom tree into _UserConfigs_Custom. Keeping the two stores apart lets GetSetting
            // prefer custom values key by key. Module files are not loaded here and need
            // LoadModule.
            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Default, "SystemService"), _UserConfigs_Default);
            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Custom, "SystemService"), _UserConfigs_Custom);

            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Default, "Controller"), _UserConfigs_Default);
            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Custom, "Controller"), _UserConfigs_Custom);

            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Default, "APP"), _UserConfigs_Default);
            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Custom, "APP"), _UserConfigs_Custom);

            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Default, "ExtensionInterface"), _UserConfigs_Default);
            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Custom, "ExtensionInterface"), _UserConfigs_Custom);

            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Default, "Personalization"), _UserConfigs_Default);
            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Custom, "Personalization"), _UserConfigs_Custom);

            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Default, "Communication"), _UserConfigs_Default);
            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Custom, "Communication"), _UserConfigs_Custom);

            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Default, "Electrical"), _UserConfigs_Default);
            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Custom, "Electrical"), _UserConfigs_Custom);
        }
        #endregion

        #region Common Func

        /// <summary>
        /// The enum overloads use the member name as the store key, e.g.
        /// ConfigFileName.FM00_AQ02_ControllerConfig becomes FM00_AQ02_ControllerConfig, so the
        /// string overloads reach the same entries.
        /// </summary>
        private static Setting GetSetting(ConfigFileName fileName, string keyName)
        {
            return GetSetting(fileName.ToString(), keyName);
        }

        /// <summary>
        /// The default store is consulted only when the custom store returns null for this exact
        /// key. A file present in both stores can therefore yield a mix of values from each.
        /// </summary>
        private static Setting GetSetting(string fileName, string keyName)
        {
            Setting setting = GetSetting(_UserConfigs_Custom, fileName, keyName);
            if (setting == null)
                setting = GetSetting(_UserConfigs_Default, fileName, keyName);
            return setting;
        }

        /// <summary>
        /// The enum overload always passes a null path, so the string overload derives the path
        /// from the file name.
        /// </summary>
        private static void SetSetting(ConfigFileName fileName, string keyName, string value, bool isDefault = false, bool saveFlag = false)
        {
            SetSetting(fileName.ToString(), keyName, value,null, isDefault, saveFlag);
        }

        /// <summary>
        /// isDefault picks the target store, and the same flag picks the base path of the lazily
        /// built file path, keeping store and path aligned. Every public setter in this class
        /// leaves isDefault false, so they all write into the custom store. filePath and saveFlag
        /// are passed on unchanged to the base SetSetting.
        /// </summary>
        private static void SetSetting(string fileName, string keyName, string value, Lazy<string> filePath, bool isDefault = false, bool saveFlag = false)
        {
            
            Dictionary<string, SettingCollections> settings = _UserConfigs_Custom;
            if (isDefault)
                settings = _UserConfigs_Default;
            // A caller-supplied path, as the module setters provide, is kept; otherwise the path
            // for this file name is built on demand.
            if (filePath == null) filePath = GetFilePath(fileName, isDefault);
            SetSetting(settings, fileName, keyName, value, filePath, saveFlag);
        }

        /// <summary>
        /// Maps the isDefault flag to the default or the custom configuration root from
        /// ConfigDefine.
        /// </summary>
        private static string GetBasePath(bool isDefault = false)
        {
            string basePath = ConfigDefine.ConfigPath_Current_User_Custom;
            if (isDefault)
                basePath = ConfigDefine.ConfigPath_Current_User_Default;
            return basePath;
        }

        /// <summary>
        /// Wraps the path computation in a Lazy, so it runs only if the base SetSetting reads
        /// Value, and at most once. isDefault is captured so the lambda uses the same tree that the
        /// store was chosen for.
        /// </summary>
        private static Lazy<string> GetFilePath(string fileName, bool isDefault = false)
        {
            Lazy<string> filePath = new Lazy<string>(() =>
            {
                string basePath = GetBasePath(isDefault);
                string file = GetFilePath(fileName, basePath);
                return file;
            });
            return filePath;
        }

        /// <summary>
        /// Names the file by its enum member, as the GetSetting and SetSetting enum overloads do,
        /// so all three address the same entry.
        /// </summary>
        private static bool SaveConfig(ConfigFileName fileName, bool isDefault = false)
        {
            return SaveConfig(fileName.ToString(), isDefault);
        }

        /// <summary>
        /// Saves the named file from the store that isDefault selects, which is the custom store
        /// for every call in this class.
        /// </summary>
        private static bool SaveConfig(string fileName, bool isDefault = false)
        {
            Dictionary<string, SettingCollections> settings = _UserConfigs_Custom;
            if (isDefault)
                settings = _UserConfigs_Default;
            return SaveConfig(settings, fileName);
        }

        /// <summary>
        /// Both stores are static and shared by all callers in the process. They start empty, so
        /// before LoadConfig or LoadModule a getter returns constructor defaults for every key that
        /// has not been set since.
        /// </summary>
        private static Dictionary<string, SettingCollections> _UserConfigs_Default = new Dictionary<string, SettingCollections>();
        private static Dictionary<string, SettingCollections> _UserConfigs_Custom = new Dictionary<string, SettingCollections>();
        #endregion
        #region ElectricalConfig

        /// <summary>
        /// Reads the electrical category and three integer digital values from
        /// FM01_AQ48_ElectricalConfig. The category must be a defined member, while the integers
        /// accept any value.
        /// </summary>
        public static ElectricalConfig GetElectricalConfig()
        {
            ConfigFileName fileName = ConfigFileName.FM01_AQ48_ElectricalConfig;
            Setting setting = null;
            ElectricalConfig config = new ElectricalConfig();
            setting = GetSetting(fileName, "Electrical_Category");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out ElectricalCategory category) && Enum.IsDefined(category))
                {
                    config.Category = category;
                }
            }
            setting = GetSetting(fileName, "Electrical_Digitals_22mA");
            if (setting != null)
            {
                if (int.TryParse(setting?.Value, out int digitals_22mA))
                {
                    config.Digitals_22mA = digitals_22mA;
                }
            }
            setting = GetSetting(fileName, "Electrical_Digitals_1V");
            if (setting != null)
            {
                if (int.TryParse(setting?.Value, out int digitals_1V))
                {
                    config.Digitals_1V = digitals_1V;
                }
            }
            setting = GetSetting(fileName, "Electrical_Digitals_10V");
            if (setting != null)
            {
                if (int.TryParse(setting?.Value, out int digitals_10V))
                {
                    config.Digitals_10V = digitals_10V;
                }
            }
            return config;
        }

        /// <summary>
        /// Category is stored as its integer and the rest as integer text; the method returns
        /// whether SaveConfig succeeded.
        /// </summary>
        public static bool SetElectricalConfig(ElectricalConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM01_AQ48_ElectricalConfig;
            SetSetting(fileName, "Electrical_Category", ((int)config.Category).ToString());
            SetSetting(fileName, "Electrical_Digitals_22mA", config.Digitals_22mA.ToString());
            SetSetting(fileName, "Electrical_Digitals_1V", config.Digitals_1V.ToString());
            SetSetting(fileName, "Electrical_Digitals_10V", config.Digitals_10V.ToString());
            return SaveConfig(fileName);
        }

        #endregion

        #region RemoteConfig
        #region CPSConfig
        /// <summary>
        /// Reads the CPS output mode and two switch states from FM00_AQ41_CPS. The switch states
        /// are written into the nested parameter objects that the CPSConfig constructor provides.
        /// </summary>
        public static IXVOTRA.ConfigCenter.Config.CPSConfig GetCPSConfig()
        {
            IXVOTRA.ConfigCenter.Config.CPSConfig config = new IXVOTRA.ConfigCenter.Config.CPSConfig();
            ConfigFileName fileName = ConfigFileName.FM00_AQ41_CPS;

            Setting setting = null;

            setting = GetSetting(fileName, "CPS_OutputMode");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out ExtendInterfaceOutputMode outputMode) && Enum.IsDefined(outputMode))
                {
                    config.OutputMode = outputMode;
                }
            }
            setting = GetSetting(fileName, "CPS_Manual_SwitchStatus");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out SwitchStatus stauts) && Enum.IsDefined(stauts))
                {
                    config.ManualParameter.SwitchStatus = stauts;
                }
            }
            setting = GetSetting(fileName, "CPS_CPSOutput_SwitchStatus");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out SwitchStatus stauts) && Enum.IsDefined(stauts))
                {
                    config.CPSOutputParameter.SwitchStatus = stauts;
                }
            }
            return config;
        }

        /// <summary>
        /// Enums are written by name, which GetCPSConfig's Enum.TryParse accepts as readily as
        /// numbers.
        /// </summary>
        public static void SetCPSConfig(IXVOTRA.ConfigCenter.Config.CPSConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ41_CPS;
            SetSetting(fileName, "CPS_OutputMode", config.OutputMode.ToString());
            SetSetting(fileName, "CPS_Manual_SwitchStatus", config.ManualParameter.SwitchStatus.ToString());
            SetSetting(fileName, "CPS_CPSOutput_SwitchStatus", config.CPSOutputParameter.SwitchStatus.ToString());
            SaveConfig(fileName);
        }

        #endregion

        #region DRVConfig

        /// <summary>
        /// Takes the file as an argument, so one DRV layout can be stored in several files and the
        /// same DRV_ keys are read from whichever file the caller names. Each of the five switch
        /// states goes into its own nested parameter object, and the vacuum-pump setpoint is the
        /// only numeric value.
        /// </summary>
        public static IXVOTRA.ConfigCenter.Config.DRVConfig GetDRVConfig(ConfigFileName fileName)
        {
            IXVOTRA.ConfigCenter.Config.DRVConfig config = new IXVOTRA.ConfigCenter.Config.DRVConfig();

            Setting setting = null;

            setting = GetSetting(fileName, "DRV_OutputMode");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out ExtendInterfaceOutputMode outputMode) && Enum.IsDefined(outputMode))
                {
                    config.OutputMode = outputMode;
                }
            }
            setting = GetSetting(fileName, "DRV_Manual_SwitchStatus");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out SwitchStatus stauts) && Enum.IsDefined(stauts))
                {
                    config.ManualParameter.SwitchStatus = stauts;
                }
            }
            setting = GetSetting(fileName, "DRV_VacuumPump_SwitchStatus");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out SwitchStatus stauts) && Enum.IsDefined(stauts))
                {
                    config.VacuumPumpParameter.SwitchStatus = stauts;
                }
            }
            setting = GetSetting(fileName, "DRV_VacuumPump_Setpoint_kPa");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double setpoint))
                {
                    config.VacuumPumpParameter.Setpoint_kPa = setpoint;
                }
            }
            setting = GetSetting(fileName, "DRV_Remote_SwitchStatus");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out SwitchStatus stauts) && Enum.IsDefined(stauts))
                {
                    config.RemoteParameter.SwitchStatus = stauts;
                }
            }
            setting = GetSetting(fileName, "DRV_PositiveSupply_SwitchStatus");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out SwitchStatus stauts) && Enum.IsDefined(stauts))
                {
                    config.PositiveSupplyParameter.SwitchStatus = stauts;
                }
            }
            setting = GetSetting(fileName, "DRV_ReciprocationControlMode_SwitchStatus");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out SwitchStatus stauts) && Enum.IsDefined(stauts))
                {
                    config.ReciprocationControlModeParameter.SwitchStatus = stauts;
                }
            }
            return config;
        }

        /// <summary>
        /// Writes the seven DRV_ keys into the caller's file and saves it. Callers must pass the
        /// same ConfigFileName to GetDRVConfig to read them back.
        /// </summary>
        public static void SetDRVConfig(ConfigFileName fileName, IXVOTRA.ConfigCenter.Config.DRVConfig config)
        {
            SetSetting(fileName, "DRV_OutputMode", config.OutputMode.ToString());
            SetSetting(fileName, "DRV_Manual_SwitchStatus", config.ManualParameter.SwitchStatus.ToString());
            SetSetting(fileName, "DRV_VacuumPump_SwitchStatus", config.VacuumPumpParameter.SwitchStatus.ToString());
            SetSetting(fileName, "DRV_VacuumPump_Setpoint_kPa", config.VacuumPumpParameter.Setpoint_kPa.ToString());
            SetSetting(fileName, "DRV_Remote_SwitchStatus", config.RemoteParameter.SwitchStatus.ToString());
            SetSetting(fileName, "DRV_PositiveSupply_SwitchStatus", config.PositiveSupplyParameter.SwitchStatus.ToString());
            SetSetting(fileName, "DRV_ReciprocationControlMode_SwitchStatus", config.ReciprocationControlModeParameter.SwitchStatus.ToString());
            SaveConfig(fileName);
        }

        #endregion

        #region DOConfig

        /// <summary>
        /// As in GetDRVConfig, the caller chooses the file. The system-status options are appended
        /// to the list already on StatusModeParameter, so the result holds any constructor entries
        /// followed by the stored ones.
        /// </summary>
        public static IXVOTRA.ConfigCenter.Config.DOConfig GetDOConfig(ConfigFileName fileName)
        {
            IXVOTRA.ConfigCenter.Config.DOConfig config = new IXVOTRA.ConfigCenter.Config.DOConfig();

            Setting setting = null;

            setting = GetSetting(fileName, "DO_OutputMode");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out ExtendInterfaceOutputMode outputMode) && Enum.IsDefined(outputMode))
                {
                    config.OutputMode = outputMode;
                }
            }
            setting = GetSetting(fileName, "DO_Manual_SwitchStatus");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out SwitchStatus stauts) && Enum.IsDefined(stauts))
                {
                    config.ManualParameter.SwitchStatus = stauts;
                }
            }
            setting = GetSetting(fileName, "DO_StatusMode_SwitchStatus");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out SwitchStatus stauts) && Enum.IsDefined(stauts))
                {
                    config.StatusModeParameter.SwitchStatus = stauts;
                }
            }
            setting = GetSetting(fileName, "DO_StatusMode_SystemStatusOption");
            if (setting != null)
            {
                if (!string.IsNullOrEmpty(setting.Value))
                {
                    // The stored list is integers followed by commas, e.g. 1,4, from SetDOConfig.
                    // RemoveEmptyEntries drops the empty piece after the last comma, and entries
                    // that fail to parse or name no defined ExtendInterfaceSystemStatus are
                    // skipped.
                    List<string> statusIndex = setting.Value.Split(",", StringSplitOptions.RemoveEmptyEntries).ToList();
                    foreach (var item in statusIndex)
                    {
                        if (Enum.TryParse(item, out ExtendInterfaceSystemStatus status) && Enum.IsDefined(status))
                        {
                            config.StatusModeParameter.SystemStatusOption.Add(status);
                        }
                    }
                }
            }
            return config;
        }

        /// <summary>
        /// Output mode and switch states are written by name, while the system-status options are
        /// written as integers, each followed by a comma.
        /// </summary>
        public static void SetDOConfig(ConfigFileName fileName, IXVOTRA.ConfigCenter.Config.DOConfig config)
        {
            SetSetting(fileName, "DO_OutputMode", config.OutputMode.ToString());
            SetSetting(fileName, "DO_Manual_SwitchStatus", config.ManualParameter.SwitchStatus.ToString());
            SetSetting(fileName, "DO_StatusMode_SwitchStatus", config.StatusModeParameter.SwitchStatus.ToString());
            StringBuilder sb = new StringBuilder();
            foreach (var item in config.StatusModeParameter.SystemStatusOption)
            {
                // Options with values 2 and 5 become 2,5, with a trailing comma. An empty list
                // stores an empty string, which GetDOConfig skips.
                sb.Append((int)item).Append(",");
            }
            SetSetting(fileName, "DO_StatusMode_SystemStatusOption", sb.ToString());
            SaveConfig(fileName);
        }

        #endregion

        #endregion
        #region SwitchConfig

        /// <summary>
        /// Reads only the switch category from FM01_AQ47_SwitchConfig, and it must be a defined
        /// SwitchCategory member.
        /// </summary>
        public static SwitchConfig GetSwitchConfig()
        {
            Setting setting = null;
            SwitchConfig config = new SwitchConfig();
            ConfigFileName fileName = ConfigFileName.FM01_AQ47_SwitchConfig;
            setting = GetSetting(fileName, "Switch_SwitchCategory");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out SwitchCategory category) && Enum.IsDefined(category))
                {
                    config.SwitchCategory = category;
                }
            }
            return config;
        }

        public static void SetSwitchConfig(SwitchConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM01_AQ47_SwitchConfig;
            SetSetting(fileName, "Switch_SwitchCategory", config.SwitchCategory.ToString());
            SaveConfig(fileName);
        }
        #endregion
        #region PressureModuleConfig

        /// <summary>
        /// Loads one module's settings from Module/category/name under both roots, default first,
        /// into the same two stores that LoadConfig fills. It must run before the module getters
        /// can return stored values for that module.
        /// </summary>
        public static void LoadModule(string moduleName, string moduleCategory)
        {
            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Default, "Module", moduleCategory, moduleName), _UserConfigs_Default);
            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_User_Custom, "Module", moduleCategory, moduleName), _UserConfigs_Custom);
        }

        #region 压力模块单位选择配置

        /// <summary>
        /// Identifies a pressure module's settings file. ModuleName and ModuleCategory choose the
        /// directory, and GetFileName joins ModuleName and RangeText with no separator to form both
        /// the store key and the file name. For example, Alpha and 700kPa give Alpha700kPa, while
        /// pairs that concatenate alike, such as Mod plus A1 and ModA plus 1, share one key.
        /// </summary>
        public class ModuleConfigParam
        {

            public string GetFileName()
            {
                return ModuleName+RangeText;
            }

            /// <summary>
            /// 模块名称
            /// </summary>
            public string ModuleName { get; set; } = string.Empty;
            /// <summary>
            /// 量程名称
            /// </summary>
            public string RangeText { get; set; } = string.Empty;

            /// <summary>
            /// 模块类型
            /// </summary>
            public string ModuleCategory { get; set; } = string.Empty;
        }

        #region 压力模块单位选择配置

        /// <summary>
        /// Reads the module's unit and resolution from the file keyed by param.GetFileName(). The
        /// unit takes whatever Units.GetUnitById returns for the stored id, with no kPa fallback.
        /// </summary>
        public static PressureModuleConfig GetPressureModuleConfig(ModuleConfigParam param)
        {

            PressureModuleConfig config = new PressureModuleConfig();

            Setting setting = GetSetting(param, "PressureModule_Unit");
            if (setting != null)
            {
                if(int.TryParse (setting.Value, out int unitId))
                {
                    config.Unit = Units.GetUnitById(unitId);
                }
            }
            setting = GetSetting(param, "PressureModule_Resolution");
            if (setting != null)
            {
                if (int.TryParse (setting.Value, out int resolution)) config.Resolution = resolution;
            }
            return config;
        }

        /// <summary>
        /// Stores the unit by Id and the resolution as integer text, then saves by the module file
        /// name. The ModuleConfigParam overload of SetSetting supplies the Module directory path.
        /// </summary>
        public static void SetPressureModuleConfig(ModuleConfigParam param, PressureModuleConfig config)
        {

            SetSetting(param, "PressureModule_Unit", config.Unit.Id.ToString());
            SetSetting(param, "PressureModule_Resolution", config.Resolution.ToString());
            SaveConfig(param.GetFileName());
        }

        #endregion
        #region FilterConfig 

        /// <summary>
        /// Reads the filter settings for one module. FilterType is preset to Delta, and a stored
        /// None is turned into Delta, so neither a missing key nor a stored None yields None.
        /// </summary>
        public static FilterConfig GetFilterConfig(ModuleConfigParam param)
        {
            FilterConfig config = new FilterConfig();
            Setting setting = GetSetting(param, "Filter_Enable");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enable)) config.Enable = enable;
            }

            setting = GetSetting(param, "Filter_FilterType");
            // Set before the null check, so a missing or unparsable key also ends up as Delta
            // rather than the constructor value.
            config.FilterType = FilterType.Delta;
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out FilterType filterType))
                {
                    if(filterType == FilterType.None)
                    {
                        filterType = FilterType.Delta;
                    }
                    config.FilterType = filterType;
                }
            }

            setting = GetSetting(param, "Filter_MaxDelta");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double maxDelta)) config.MaxDelta = maxDelta;
            }

            setting = GetSetting(param, "Filter_MaxDeltaUnit");
            if (setting != null)
            {
                if(int.TryParse (setting.Value, out int unitId))
                {
                    config.MaxDeltaUnit = Units.GetUnitById(unitId);
                }
            }

            setting = GetSetting(param, "Filter_FirstOrderFilterFactor");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double firstOrderFilterFactor)) config.FirstOrderFilterFactor = firstOrderFilterFactor;
            }

            setting = GetSetting(param, "Filter_FilterTimeSeconds");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int filterTimeSeconds)) config.FilterTimeSeconds = filterTimeSeconds;
            }

            return config;
        }

        /// <summary>
        /// Writes six Filter_ keys; FilterType goes out by name and MaxDeltaUnit by Id, matching
        /// how the getter parses them.
        /// </summary>
        public static void SetFilterConfig(ModuleConfigParam param, FilterConfig config)
        {
            SetSetting(param, "Filter_Enable", config.Enable.ToString());
            SetSetting(param, "Filter_FilterType", config.FilterType.ToString());
            SetSetting(param, "Filter_MaxDelta", config.MaxDelta.ToString());
            SetSetting(param, "Filter_MaxDeltaUnit", config.MaxDeltaUnit.Id.ToString());
            SetSetting(param, "Filter_FirstOrderFilterFactor", config.FirstOrderFilterFactor.ToString());
            SetSetting(param, "Filter_FilterTimeSeconds", config.FilterTimeSeconds.ToString());

            SaveConfig(param.GetFileName());
        }

        #endregion
        #region StabilityConfig

        /// <summary>
        /// Uses the shared stability reader with the module key, so a module file holds the same
        /// Stability_ keys as the controller file.
        /// </summary>
        public static StabilityConfig GetModuleStabilityConfig(ModuleConfigParam param)
        {
            return GetStabilityConfig(param.GetFileName());
        }

        /// <summary>
        /// Passes the module's own lazy path, so the keys are tied to the file under
        /// Module/category/name instead of the path that GetFilePath would build from the file
        /// name.
        /// </summary>
        public static void SetModuleStabilityConfig(ModuleConfigParam param, StabilityConfig config)
        {
            Lazy<string> filePath = GetModuleFilePath(param);
            SetStabilityConfig(param.GetFileName(), config, filePath);

        }
        #endregion
        #region Common
        /// <summary>
        /// Looks up the key under param.GetFileName(), custom store first, as for any other file.
        /// </summary>
        private static Setting GetSetting(ModuleConfigParam param, string keyName)
        {
            return GetSetting(param.GetFileName(), keyName);
        }

        /// <summary>
        /// Builds the module path with the same isDefault flag used to pick the store, so a default
        /// write points at the default tree and a custom write at the custom tree.
        /// </summary>
        private static void SetSetting(ModuleConfigParam param, string keyName, string value, bool isDefault = false, bool saveFlag = false)
        {
            Lazy<string> filePath = GetModuleFilePath(param, isDefault);
            SetSetting(param.GetFileName(), keyName, value, filePath, isDefault, saveFlag);
        }

        /// <summary>
        /// The path is root/Module/ModuleCategory/ModuleName/GetFileName().config. For example,
        /// category Internal, name Alpha and range 700kPa give
        /// root/Module/Internal/Alpha/Alpha700kPa.config, inside the folder that LoadModule reads.
        /// </summary>
        private static Lazy<string> GetModuleFilePath(ModuleConfigParam param, bool isDefault = false)
        {
            Lazy<string> filePath = new Lazy<string>(() =>
            {
                string basePath = GetBasePath(isDefault);
                string file = Path.Combine(basePath, "Module", param.ModuleCategory, param.ModuleName, param.GetFileName() + ".config");
                return file;
            });
            return filePath;
        }
        #endregion
        #endregion
        #endregion
        #region PersonalizationConfig

        /// <summary>
        /// Reads display, sound and unit preferences from FM00_AQ04_Personalization. String values
        /// apply only when non-empty, booleans and integers only when they parse, and the theme and
        /// warning strategy only when they name defined members.
        /// </summary>
        public static PersonalizationConfig GetPersonalizationConfig()
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ04_Personalization;
            PersonalizationConfig config = new PersonalizationConfig();
            Setting setting = null;

            setting = GetSetting(fileName, "Personalization_DateFormat");
            if (setting != null)
            {
                if (!string.IsNullOrEmpty(setting.Value))
                {
                    config.DateFormat = setting.Value;
                }
            }

            setting = GetSetting(fileName, "Personalization_DateSeparator");
            if (setting != null)
            {
                if (!string.IsNullOrEmpty(setting.Value)) config.DateSeparator = setting.Value;
            }

            setting = GetSetting(fileName, "Personalization_TimeFormat");
            if (setting != null)
            {
                if (!string.IsNullOrEmpty(setting.Value)) config.TimeFormat = setting.Value;
            }

            setting = GetSetting(fileName, "Personalization_Language");
            if (setting != null)
            {
                if (!string.IsNullOrEmpty(setting.Value)) config.Language = setting.Value;
            }
            setting = GetSetting(fileName, "Personalization_IsCustomLanguage");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool IsCustomLanguage)) config.IsCustomLanguage = IsCustomLanguage;
            }
            setting = GetSetting(fileName, "Personalization_BrightValue");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int brightValue)) config.BrightValue = brightValue;
            }
            setting = GetSetting(fileName, "Personalization_VolumeValue");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int volumeValue)) config.VolumeValue = volumeValue;
            }

            setting = GetSetting(fileName, "Personalization_EnableTouchTone");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enableTouchTone)) config.EnableTouchTone = enableTouchTone;
            }

            setting = GetSetting(fileName, "Personalization_EnablePromptTone");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enablePromptTone)) config.EnablePromptTone = enablePromptTone;
            }

            setting = GetSetting(fileName, "Personalization_EnableAlarmTone");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enableAlarmTone)) config.EnableAlarmTone = enableAlarmTone;
            }
            setting = GetSetting(fileName, "Personalization_EnablePressureSwitchTone");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enablePressureSwitchTone)) config.EnablePressureSwitchTone = enablePressureSwitchTone;
            }

            setting = GetSetting(fileName, "Personalization_TUnit");
            if (setting != null)
            {
                // The looked-up unit is cast to TemperatureUnit, so the stored id is expected to
                // belong to a temperature unit.
                if (int.TryParse(setting.Value, out int tUnit)) config.TUnit = (TemperatureUnit)Units.GetUnitById(tUnit);
            }

            setting = GetSetting(fileName, "Personalization_RUnit");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int rUnit)) config.RUnit = (RateUnit)Units.GetUnitById(rUnit);
            }

            setting = GetSetting(fileName, "Personalization_PUnitCollection");
            if (setting != null)
            {
                if (!string.IsNullOrEmpty(setting.Value))
                {
                    // The pressure-unit list is kept as raw comma-separated strings; no entry is
                    // parsed or checked here.
                    config.PUnitCollection = setting.Value.Split(',').ToList();
                }
            }

            setting = GetSetting(fileName, "Personalization_Theme");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out ThemeType themeType) && Enum.IsDefined(themeType)) config.Theme = themeType;
            }

            setting = GetSetting(fileName, "Personalization_WarningWindowStrategy");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out WarningWindowStrategy warningWindowStrategy) && Enum.IsDefined(warningWindowStrategy))
                {
                    config.WarningWindowStrategy = warningWindowStrategy;
                }
            }

            setting = GetSetting(fileName, "Personalization_DelayCloseWarningSecond");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int delayCloseWarningSecond)) config.DelayCloseWarningSecond = delayCloseWarningSecond;
            }
            return config;
        }

        /// <summary>
        /// Writes seventeen keys and returns SaveConfig's result. Theme is written by name,
        /// WarningWindowStrategy as its integer, and the units by Id.
        /// </summary>
        public static bool SetPersonalizationConfig(PersonalizationConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ04_Personalization;
            SetSetting(fileName, "Personalization_DateFormat", config.DateFormat);
            SetSetting(fileName, "Personalization_DateSeparator", config.DateSeparator);
            SetSetting(fileName, "Personalization_TimeFormat", config.TimeFormat);
            SetSetting(fileName, "Personalization_Language", config.Language);
            SetSetting(fileName, "Personalization_IsCustomLanguage", config.IsCustomLanguage.ToString());
            SetSetting(fileName, "Personalization_BrightValue", config.BrightValue.ToString());
            SetSetting(fileName, "Personalization_VolumeValue", config.VolumeValue.ToString());
            SetSetting(fileName, "Personalization_EnableTouchTone", config.EnableTouchTone.ToString());
            SetSetting(fileName, "Personalization_EnablePromptTone", config.EnablePromptTone.ToString());
            SetSetting(fileName, "Personalization_EnableAlarmTone", config.EnableAlarmTone.ToString());
            SetSetting(fileName, "Personalization_EnablePressureSwitchTone", config.EnablePressureSwitchTone.ToString());
            SetSetting(fileName, "Personalization_TUnit", config.TUnit.Id.ToString());
            SetSetting(fileName, "Personalization_RUnit", config.RUnit.Id.ToString());
            SetSetting(fileName, "Personalization_PUnitCollection", string.Join(",", config.PUnitCollection));
            SetSetting(fileName, "Personalization_Theme", config.Theme.ToString());
            SetSetting(fileName, "Personalization_WarningWindowStrategy", ((int)config.WarningWindowStrategy).ToString());
            SetSetting(fileName, "Personalization_DelayCloseWarningSecond", config.DelayCloseWarningSecond.ToString());
            return SaveConfig(fileName);
        }

        #endregion

        #region CustomPressureUnitConfig

        /// <summary>
        /// Rebuilds up to five custom pressure units from the keys User1_ through User5_. A slot is
        /// filled only when its Id parses to a non-zero value; otherwise the slot keeps whatever
        /// the CustomPressureUnitConfig constructor put there.
        /// </summary>
        public static CustomPressureUnitConfig GetCustomPressureUnitConfig()
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ05_CustomPressureUnit;
            CustomPressureUnitConfig customUnit = new CustomPressureUnitConfig();
            Setting setting = null;

            // These locals live outside the loop, and only id is reset after a slot is built. A
            // later slot that lacks its name, reference or factor keys therefore reuses the values
            // read for an earlier slot.
            int id = 0;
            string unitName = string.Empty;
            // 1133 is the reference unit id used when no valid RefId is stored. It is also
            // restored below when a stored RefId is negative.
            int reUnit = 1133;
            double factor = 1;
            double refFactor = 1;


            for (int i = 1; i < 6; i++)
            {
                setting = GetSetting(fileName, "User" + i + "_Id");
                if (setting != null)
                {
                    if (int.TryParse(setting.Value, out int tempId)) id = tempId;
                }
                setting = GetSetting(fileName, "User" + i + "_Name");
                if (setting != null)
                {
                    unitName = setting.Value;
                }
                setting = GetSetting(fileName, "User" + i + "_RefId");
                if (setting != null)
                {
                    if (int.TryParse(setting.Value, out int refId)) reUnit = refId;
                }
                setting = GetSetting(fileName, "User" + i + "_Factor");
                if (setting != null)
                {
                    if (double.TryParse(setting.Value, out double factorData)) factor = factorData;
                }

                setting = GetSetting(fileName, "User" + i + "_RefFactor");
                if (setting != null)
                {
                    if (double.TryParse(setting.Value, out double refFactorData)) refFactor = refFactorData;
                }

                // For example, User2_Id = 7 with User2_RefId = -1 fills index 1 with id 7 and
                // reference unit id 1133. The id is narrowed to short, and the reference unit
                // lookup is cast to PressureUnit.
                if (id != 0)
                {
                    if (reUnit < 0)
                    {
                        reUnit = 1133;
                    }
                    customUnit.CustomUnits[i - 1] = new CustomPressureUnit((short)id, unitName, (PressureUnit)Units.GetUnitById(reUnit), factor, refFactor);
                    id = 0;
                }

            }

            return customUnit;
        }

        /// <summary>
        /// Writes all five slots unconditionally, including ones never configured, using each
        /// unit's Id, Name, reference unit Id and both factors. GetCustomPressureUnitConfig skips
        /// any slot whose stored Id is 0.
        /// </summary>
        public static void SetCustomPressureUnitConfig(CustomPressureUnitConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ05_CustomPressureUnit;

            for (int i = 1; i < 6; i++)
            {
                SetSetting(fileName, "User" + i + "_Id", config.CustomUnits[i - 1].Id.ToString());
                SetSetting(fileName, "User" + i + "_Name", config.CustomUnits[i - 1].Name.ToString());
                SetSetting(fileName, "User" + i + "_RefId", config.CustomUnits[i - 1].RefUnit.Id.ToString());
                SetSetting(fileName, "User" + i + "_Factor", config.CustomUnits[i - 1].Factor.ToString());
                SetSetting(fileName, "User" + i + "_RefFactor", config.CustomUnits[i-1].RefFactor.ToString());
            }

            SaveConfig(fileName);
        }

        #endregion

        #region SystemServiceConfig
        #region 系统初始化配置
        /// <summary>
        /// Returns a CalibrationHeightCorrection read from
        /// FM00_AQ25_SystemService_Setting_Preferences_HeightValue: the height, metric flag,
        /// density, gravity, and a temperature with its unit.
        /// </summary>
        public static CalibrationHeightCorrection GetSystemServiceConfig()
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ25_SystemService_Setting_Preferences_HeightValue;
            CalibrationHeightCorrection config = new CalibrationHeightCorrection();
            Setting setting = null;

            setting = GetSetting(fileName, "SystemService_PressureHeightAltitude");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double pressureHeightAltitude)) config.Height = pressureHeightAltitude;
            }

            setting = GetSetting(fileName, "SystemService_isMetric");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool isMetric)) config.isMetric = isMetric;
            }

            setting = GetSetting(fileName, "SystemService_Density");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double density)) config.Density = density;
            }

            setting = GetSetting(fileName, "SystemService_Gravity");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double gravity)) config.Gravity = gravity;
            }

            setting = GetSetting(fileName, "SystemService_TemperatureValue");
            if (setting != null)
            {
                if (double.TryParse(setting.Value, out double temperatureValue)) config.TemperatureValue = temperatureValue;
            }

            setting = GetSetting(fileName, "SystemService_TemperatureId");
            if (setting != null)
            {
                if (int.TryParse(setting.Value, out int temperatureUnit)) config.TemperatureUnit = Units.GetUnitById(temperatureUnit);
            }

            return config;
        }

        /// <summary>
        /// Stores the temperature unit by Id under SystemService_TemperatureId; the other values go
        /// out as their ToString text.
        /// </summary>
        public static void SetSystemServiceConfig(CalibrationHeightCorrection config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ25_SystemService_Setting_Preferences_HeightValue;
            SetSetting(fileName, "SystemService_PressureHeightAltitude", config.Height.ToString());
            SetSetting(fileName, "SystemService_isMetric", config.isMetric.ToString());
            SetSetting(fileName, "SystemService_Density", config.Density.ToString());
            SetSetting(fileName, "SystemService_Gravity", config.Gravity.ToString());
            SetSetting(fileName, "SystemService_TemperatureValue", config.TemperatureValue.ToString());
            SetSetting(fileName, "SystemService_TemperatureId", config.TemperatureUnit.Id.ToString());
            SaveConfig(fileName);
        }

        #endregion
        #region 校准服务
        /// <summary>
        /// Reads three parallel reminder groups under the Inner, Exter and ATM prefixes, each with
        /// an enable flag, a RemindType, a date and a day count. Each key falls back on its own, so
        /// one group can be partly configured.
        /// </summary>
        public static ModuleCalibrationRemindConfig GetCalibrationRemindConfig()
        {
            ModuleCalibrationRemindConfig config = new ModuleCalibrationRemindConfig();
            ConfigFileName fileName = ConfigFileName.FM00_AQ29_CalibrationRemind_Setting_MaintainceRemind_MaintainceRemindConfig;
            Setting setting = null;
            #region InnerModuleRemindTime

            setting = GetSetting(fileName, "InnerEnable");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enable)) config.InnerModuleRemindTime.Enable = enable;
            }

            setting = GetSetting(fileName, "InnerType");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out RemindType type) && Enum.IsDefined(typeof(RemindType), type)) config.InnerModuleRemindTime.Type = type;
            }

            setting = GetSetting(fileName, "InnerDate");
            if (setting != null)
            {
                // The date is parsed with DateTime.TryParse under the current culture, matching
                // the culture-dependent DateTime.ToString used by SetCalibrationRemindConfig. Text
                // written under a different date format may fail to parse and keep the default.
                if (DateTime.TryParse(setting.Value, out DateTime date)) config.InnerModuleRemindTime.RemindDate = date;
            }

            setting = GetSetting(fileName, "InnerDays");
            if (setting != null)
            {
                // Days are a ushort, so negative text or text above 65535 fails to parse and the
                // existing value is kept.
                if (ushort.TryParse(setting.Value, out ushort remindDays)) config.InnerModuleRemindTime.RemindDays = remindDays;
            }
            #endregion

            #region ExterModuleRemindTime
            setting = GetSetting(fileName, "ExterEnable");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enable)) config.ExterModuleRemindTime.Enable = enable;
            }

            setting = GetSetting(fileName, "ExterType");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out RemindType type) && Enum.IsDefined(typeof(RemindType), type)) config.ExterModuleRemindTime.Type = type;
            }

            setting = GetSetting(fileName, "ExterDate");
            if (setting != null)
            {
                if (DateTime.TryParse(setting.Value, out DateTime date)) config.ExterModuleRemindTime.RemindDate = date;
            }

            setting = GetSetting(fileName, "ExterDays");
            if (setting != null)
            {
                if (ushort.TryParse(setting.Value, out ushort remindDays)) config.ExterModuleRemindTime.RemindDays = remindDays;
            }
            #endregion

            #region ATMModuleRemindTime

            setting = GetSetting(fileName, "ATMEnable");
            if (setting != null)
            {
                if (bool.TryParse(setting.Value, out bool enable)) config.ATMModuleRemindTime.Enable = enable;
            }

            setting = GetSetting(fileName, "ATMType");
            if (setting != null)
            {
                if (Enum.TryParse(setting.Value, out RemindType type) && Enum.IsDefined(typeof(RemindType), type)) config.ATMModuleRemindTime.Type = type;
            }

            setting = GetSetting(fileName, "ATMDate");
            if (setting != null)
            {
                if (DateTime.TryParse(setting.Value, out DateTime date)) config.ATMModuleRemindTime.RemindDate = date;
            }

            setting = GetSetting(fileName, "ATMDays");
            if (setting != null)
            {
                if (ushort.TryParse(setting.Value, out ushort remindDays)) config.ATMModuleRemindTime.RemindDays = remindDays;
            }

            #endregion
            return config;
        }

        /// <summary>
        /// Writes twelve keys, four per group, and returns SaveConfig's result. RemindType is
        /// written as its integer and the date with DateTime.ToString, the forms that
        /// GetCalibrationRemindConfig parses.
        /// </summary>
        public static bool SetCalibrationRemindConfig(ModuleCalibrationRemindConfig config)
        {
            ConfigFileName fileName = ConfigFileName.FM00_AQ29_CalibrationRemind_Setting_MaintainceRemind_MaintainceRemindConfig;
            #region InnerModuleRemindTime
            SetSetting(fileName, "InnerEnable", config.InnerModuleRemindTime.Enable.ToString());
            SetSetting(fileName, "InnerType", ((int)config.InnerModuleRemindTime.Type).ToString());
            SetSetting(fileName, "InnerDate", config.InnerModuleRemindTime.RemindDate.ToString());
            SetSetting(fileName, "InnerDays", config.InnerModuleRemindTime.RemindDays.ToString());
            #endregion
            #region ExterModuleRemindTime
            SetSetting(fileName, "ExterEnable", config.ExterModuleRemindTime.Enable.ToString());
            SetSetting(fileName, "ExterType", ((int)config.ExterModuleRemindTime.Type).ToString());
            SetSetting(fileName, "ExterDate", config.ExterModuleRemindTime.RemindDate.ToString());
            SetSetting(fileName, "ExterDays", config.ExterModuleRemindTime.RemindDays.ToString());
            #endregion
            #region ATMModuleRemindTime
            SetSetting(fileName, "ATMEnable", config.ATMModuleRemindTime.Enable.ToString());
            SetSetting(fileName, "ATMType", ((int)config.ATMModuleRemindTime.Type).ToString());
            SetSetting(fileName, "ATMDate", config.ATMModuleRemindTime.RemindDate.ToString());
            SetSetting(fileName, "ATMDays", config.ATMModuleRemindTime.RemindDays.ToString());
            #endregion
            return SaveConfig(fileName);
        }
        #endregion
        #endregion
    }
}
