/*
 * Answers request messages for board control, screen state and product information. Each handler
 * optionally reads typed parameters from the NngCommMsg with GetNngModel, then acts on
 * ServiceManager.Controller's board, on shared ServiceManager flags or on the manufacturer config,
 * and returns a reply model. Liquid-only operations check Board.IsLiquidControl and return false
 * or an empty result on a gas board, while SetBoardFan does the reverse. Board tasks work in
 * pairs: a start handler returns whether the task was launched, and a matching result handler is
 * then polled and reads the board-wide ControlExecutingProgress. GetProductInfo gathers config
 * values, controller identity, electrical modules and online pressure modules into one snapshot.
 */
using IXVOTRA.BLL.AuthoriaztionManager;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.BLL.Controller.Gas.Board;

using Obdalio.Message.NNG.CommMsg;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.NngComm.BusinessModel.Controller;
using System.Diagnostics;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using Obdalio.Core;
using System.Net.NetworkInformation;
using IXVOTRA.DataCenter;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.BLL.NngService
{
    internal static partial class RepMgr
    {
        /// <summary>
        /// Works only on a gas board; on a liquid board it returns false without contacting the
        /// board. IsControlerByHost and Ratio are passed to the board unchanged, with no range
        /// check here.
        /// </summary>
        private static NngBooleanModel SetBoardFan(NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngBoardFan>();
            var result = false;
            if (!ServiceManager.Controller.Board.IsLiquidControl)
            {
                result = GasControlBoard.Commands.SetFan(model.IsControlerByHost, model.Ratio);
            }
            return new NngBooleanModel(result);
        }

        /// <summary>
        /// Copies the firmware build time and CRC from the board feature with no board-type check,
        /// so it answers the same way for liquid and gas boards.
        /// </summary>
        private static NngFirmwareBuildInfo GetFirmwareBuildInfo(NngCommMsg msg)
        {
            var result = new NngFirmwareBuildInfo();
            result.FirmwareBuildTime = ServiceManager.Controller.Board.Feature.FirmwareBuildTime;
            result.FirmwareCrcCheckCode = ServiceManager.Controller.Board.Feature.FirmwareCrcCheckCode;
            return result;
        }

        /// <summary>
        /// The boolean list is positional: a liquid board needs at least five entries (Count &gt;
        /// 4) and a gas board at least four. Extra entries are ignored, and a shorter list returns
        /// false without calling the board. For example, four values sent to a liquid board return
        /// false.
        /// </summary>
        private static NngBooleanModel SetComponentPowerStatus(NngCommMsg msg)
        {
            var paras = msg.GetNngModel<NngListBooleanModel>();
            var result = false;
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                if (paras.ListValue.Count > 4)
                {
                    result = LiquidControlBoard.Commands.SetComponentPowerStatus(paras.ListValue[0], paras.ListValue[1], paras.ListValue[2], 
                        paras.ListValue[3], paras.ListValue[4]);                    
                }
            }
            else
            {
                if (paras.ListValue.Count > 3)
                {
                    result = GasControlBoard.Commands.SetComponentPowerStatus(paras.ListValue[0], paras.ListValue[1], paras.ListValue[2], paras.ListValue[3]);
                }
            }
            return new NngBooleanModel(result);
        }

        /// <summary>
        /// Queries the host computer's motherboard through the OS layer, not the controller board,
        /// and ignores the message content.
        /// </summary>
        private static NngStringModel GetBaseBoardVersion(NngCommMsg msg)
        {
            var result = Obdalio.OS.SystemManagement.GetBaseBoardVersion();
            return new NngStringModel(result);
        }
        private static NngStringModel GetBaseBoardBiosVersion(NngCommMsg msg)
        {
            var result = Obdalio.OS.SystemManagement.GetBiosVersion();
            return new NngStringModel(result);
        }

        /// <summary>
        /// Starts the cleaning-valve task on a liquid board and returns whether it started;
        /// GetCleaningValveResut is then polled for progress. A gas board gets false.
        /// </summary>
        private static NngBooleanModel DOCleaningValve(NngCommMsg msg)
        {
            var result = false;
            if(ServiceManager.Controller.Board.IsLiquidControl)
            {
                result = LiquidControlBoard.Instance.StartCleaningValveTask();
            }
            return new NngBooleanModel(result);
        }

        /// <summary>
        /// On a gas board the default-constructed result is returned with none of its fields set
        /// here.
        /// </summary>
        private static NngCleaningValveResult GetCleaningValveResut(NngCommMsg msg)
        {
            var result = new NngCleaningValveResult();
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                var currPress = ServiceManager.Controller.Board.ControlExecutingProgress;
                // While the controller is VirtualProcessTest, the task counts as finished only once
                // progress reaches 100. In every other status it counts as finished at once, and
                // success still needs progress to be exactly 100.
                if(ServiceManager.Controller.Status == ControllerRunningStatus.VirtualProcessTest)
                {
                    // With progress at 50 the task reads as unfinished. At 100 it is finished and
                    // successful. At 101 it counts as finished, because of >=, but not successful,
                    // because success needs ==.
                    result.IsFinish = currPress >= 100;
                    result.IsSuccess = currPress == 100;
                }
                else
                {
                    result.IsFinish = true;//设置完成为真
                    result.IsSuccess = currPress == 100;
                }
                // Progress is reported in both branches, so a client can show it even when
                // IsFinish is already true.
                result.Progress = currPress;
            }
            return result;
        }

        /// <summary>
        /// Starts the auxiliary liquid suction task on a liquid board; its progress is read by
        /// GetAuxiliaryLiquidSuctionResut. A gas board gets false.
        /// </summary>
        private static NngBooleanModel AuxiliaryLiquidSuction(NngCommMsg msg)
        {
            var result = false;
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                result = LiquidControlBoard.Instance.StartAuxiliaryliquidsuctionTask();
            }
            return new NngBooleanModel(result);
        }
        /// <summary>
        /// Uses the same finish and success rules as the cleaning-valve result and the same
        /// board-wide progress value. Nothing in this method ties that value to the suction task
        /// itself.
        /// </summary>
        private static NngAuxiliaryLiquidSuctionResut GetAuxiliaryLiquidSuctionResut(NngCommMsg msg)
        {
            var result = new NngAuxiliaryLiquidSuctionResut();
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                var currPress = ServiceManager.Controller.Board.ControlExecutingProgress;
                if (ServiceManager.Controller.Status == ControllerRunningStatus.VirtualProcessTest)
                {
                    result.IsFinish = currPress >= 100;
                    result.IsSuccess = currPress == 100;
                }
                else
                {
                    result.IsFinish = true;//设置完成为真
                    result.IsSuccess = currPress == 100;
                }
                result.Progress = currPress;
            }
            return result;
        }

        /// <summary>
        /// Starts the accumulator check on a liquid board and returns whether it started.
        /// GetCheckAccumulatoResult reports its outcome. A gas board gets false.
        /// </summary>
        private static NngBooleanModel CheckAccumulato(NngCommMsg msg)
        {
            var result = false;
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                result = LiquidControlBoard.Instance.StartCheckingAccumulatorTask();
            }
            return new NngBooleanModel(result);
        }
        /// <summary>
        /// Differs from the other result handlers: STOPPED waits for progress to reach 100 just
        /// like VirtualProcessTest, and it also adds door state, range flags and the pressure
        /// reading.
        /// </summary>
        private static NngCheckAccumulatoResult GetCheckAccumulatoResult(NngCommMsg msg) 
        {
            var result = new NngCheckAccumulatoResult();
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                var currPress = ServiceManager.Controller.Board.ControlExecutingProgress;
                // Only STOPPED and VirtualProcessTest keep the task unfinished below 100; in any
                // other status IsFinish is true at once.
                if (ServiceManager.Controller.Status == ControllerRunningStatus.STOPPED || ServiceManager.Controller.Status== ControllerRunningStatus.VirtualProcessTest)//蓄能器
                {
                    result.IsFinish = currPress >= 100;
                    result.IsSuccess = currPress == 100;
                }
                else
                {
                    result.IsFinish = true;//设置完成为真
                    result.IsSuccess= currPress == 100;
                }
                // The door state and both range flags are filled on every poll, even before the
                // check finishes, so the client can show them while it waits.
                result.FrontDoorIsOpen = FrontDoorManager.Instance.IsFrontDoorOpened;
                result.Progress = currPress;
                result.OverInflationRange = !LiquidControlBoard.Instance.AccumulatorInInflationRange;
                result.OverWorkRange=!LiquidControlBoard.Instance.AccumulatorPressureInWorkRange;
                // A pressure outside the working range overrides success even at progress 100.
                // Leaving the inflation range only sets its flag and does not change IsSuccess.
                if (result.OverWorkRange)
                {
                    result.IsSuccess = false;
                }
                // The board reading is in kPa and is converted to MPa and rounded to three
                // decimals; for example, 2500 kPa becomes 2.5. UnitText is set to match that fixed
                // unit.
                result.AccumulatoValue = Math.Round(PressureUnit.ConvertFromKPa(LiquidControlBoard.Instance.AccumulatorPressure_kPa, PressureUnit.MPa),3);
                result.UnitText = PressureUnit.MPa.Name;
            }
            return result;
        }

        /// <summary>
        /// Reports the last stored accumulator reading and its limits without starting a check. A
        /// gas board gets the default object.
        /// </summary>
        private static NngAccumulatoInfo GetAccumulatoInfo(NngCommMsg msg)
        {
            var result = new NngAccumulatoInfo();
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                result.AccumulatoValue = Math.Round(PressureUnit.ConvertFromKPa(LiquidControlBoard.Instance.AccumulatorPressure_kPa, PressureUnit.MPa), 3);
                result.PUnitId = PressureUnit.MPa.Id;
                result.PUnitText = PressureUnit.MPa.Name;

                // The reading's update timestamp is split into separate date and time strings,
                // each using the formats from the user's personalization config.
                var date = LiquidControlBoard.Instance.AccumulatorPressure_UpdateDatetime;
                var uc = UserConfigManager.GetPersonalizationConfig();
                result.CheckDate=date.ToString(uc.DateFormat);
                result.CheckTime = date.ToString(uc.TimeFormat);
                result.OverInflationRange = !LiquidControlBoard.Instance.AccumulatorInInflationRange;
                result.OverWorkRange = !LiquidControlBoard.Instance.AccumulatorPressureInWorkRange;
                // The working and inflation limits from LiquidFeature go through the same
                // kPa-to-MPa conversion and rounding as the reading, so all values share one unit.
                var f = LiquidControlBoard.Instance.LiquidFeature;
                result.AccumulatoWorking_Lower = Math.Round(PressureUnit.ConvertFromKPa(f.Accumulator_Working_LowLimitkPa, PressureUnit.MPa), 3);
                result.AccumulatoWorking_Upper = Math.Round(PressureUnit.ConvertFromKPa(f.Accumulator_Working_HighLimitkPa, PressureUnit.MPa), 3);
                result.AccumulatoInflation_Lower = Math.Round(PressureUnit.ConvertFromKPa(f.Accumulator_Inflating_LowLimitkPa, PressureUnit.MPa), 3);
                result.AccumulatoInflation_Upper = Math.Round(PressureUnit.ConvertFromKPa(f.Accumulator_Inflating_HighLimitkPa, PressureUnit.MPa), 3);
            }
            return result;
        }

        /// <summary>
        /// Starts the load volume expander task on a liquid board and returns whether it started; a
        /// gas board gets false.
        /// </summary>
        private static NngBooleanModel LoadVolumeExpanderReset(NngCommMsg msg)
        {
            var result = false;
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                result = LiquidControlBoard.Instance.StartLoadVolumeExpanderTask();
            }
            return new NngBooleanModel(result);
        }

        /// <summary>
        /// Returns the shared ServiceManager.IsHomeScreen flag; the message content is unused.
        /// </summary>
        private static NngBooleanModel GetHomeScreenState(NngCommMsg arg)
        {
            return new NngBooleanModel(ServiceManager.IsHomeScreen);
        }
        /// <summary>
        /// Stores the flag unconditionally and publishes the new state only when IsUpdateUI is set.
        /// The update is published even if the value did not change, unlike SetLockScreenState. The
        /// reply is always true.
        /// </summary>
        private static NngBooleanModel SetHomeScreenState(NngCommMsg arg)
        {
            var paras = arg.GetNngModel<NngScreenState>();
            ServiceManager.IsHomeScreen = paras.IsHomeScreen;
            if(paras.IsUpdateUI)
            SystemPubService.UpdateHomeScreen(new NngBooleanModel(ServiceManager.IsHomeScreen));
            return new NngBooleanModel(true);
        }

        private static NngBooleanModel GetLockScreenState(NngCommMsg arg)
        {
            return new NngBooleanModel(ServiceManager.IsScreenLocked);
        }

        /// <summary>
        /// If the requested lock state equals the current one, it returns true at once without
        /// publishing, even when IsUpdateUI is set. Repeated lock requests therefore produce a
        /// single UI notification.
        /// </summary>
        private static NngBooleanModel SetLockScreenState(NngCommMsg arg)
        {
            var paras = arg.GetNngModel<NngScreenState>();

            if (ServiceManager.IsScreenLocked == paras.IsScreenLocked)
            {
                return new NngBooleanModel(true);
            }
            ServiceManager.IsScreenLocked = paras.IsScreenLocked;
            if (paras.IsUpdateUI)
                SystemPubService.UpdateLockScreen(new NngBooleanModel(ServiceManager.IsScreenLocked));
            
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Each product setter follows a read-modify-write pattern: it loads the whole product info
        /// config, replaces one field with the received string exactly as given, and writes the
        /// whole object back. The reply is always true, and nothing here checks the value or the
        /// write.
        /// </summary>
        private static NngBooleanModel SetProductFactoryName(NngCommMsg msg)
        {
            var paras = msg.GetNngModel<NngStringModel>();
            var config = MfrConfigManager.GetProductInfoConfig();
            config.FactoryName = paras.StringValue;
            MfrConfigManager.SetProductInfoConfig(config);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Same pattern as SetProductFactoryName, for the product name.
        /// </summary>
        private static NngBooleanModel SetProductName(NngCommMsg msg)
        {
            var paras = msg.GetNngModel<NngStringModel>();
            var config = MfrConfigManager.GetProductInfoConfig();
            config.Name = paras.StringValue;
            MfrConfigManager.SetProductInfoConfig(config);
            return new NngBooleanModel(true);
        }

        private static NngBooleanModel SetProductTag(NngCommMsg msg)
        {
            var paras = msg.GetNngModel<NngStringModel>();
            var config = MfrConfigManager.GetProductInfoConfig();
            config.Tag = paras.StringValue;
            MfrConfigManager.SetProductInfoConfig(config);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Same pattern, for the serial number; the string is not validated or made unique here.
        /// </summary>
        private static NngBooleanModel SetProductSN(NngCommMsg msg)
        {
            var paras = msg.GetNngModel<NngStringModel>();
            var config = MfrConfigManager.GetProductInfoConfig();
            config.SN = paras.StringValue;
            MfrConfigManager.SetProductInfoConfig(config);
            return new NngBooleanModel(true);
        }

        private static NngBooleanModel SetProductModel(NngCommMsg msg)
        {
            var paras = msg.GetNngModel<NngStringModel>();
            var config = MfrConfigManager.GetProductInfoConfig();
            config.Model = paras.StringValue;
            MfrConfigManager.SetProductInfoConfig(config);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Same pattern, for the board ID.
        /// </summary>
        private static NngBooleanModel SetBoardID(NngCommMsg msg)
        {
            var paras = msg.GetNngModel<NngStringModel>();
            var config = MfrConfigManager.GetProductInfoConfig();
            config.BoardID = paras.StringValue;
            MfrConfigManager.SetProductInfoConfig(config);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Manufacture and ex-factory dates are stored as raw strings; nothing here parses or
        /// checks their format.
        /// </summary>
        private static NngBooleanModel SetProductManufactureDate(NngCommMsg msg)
        {
            var paras = msg.GetNngModel<NngStringModel>();
            var config = MfrConfigManager.GetProductInfoConfig();
            config.ManufactureDate = paras.StringValue;
            MfrConfigManager.SetProductInfoConfig(config);
            return new NngBooleanModel(true);
        }

        private static NngBooleanModel SetProductExfactoryDate(NngCommMsg msg)
        {
            var paras = msg.GetNngModel<NngStringModel>();
            var config = MfrConfigManager.GetProductInfoConfig();
            config.ExfactoryDate = paras.StringValue;
            MfrConfigManager.SetProductInfoConfig(config);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// The host section comes from the product info config plus the controller's product ID and
        /// medium. The controller section comes from the board. Electricals and pressure modules
        /// are added only when present or online.
        /// </summary>
        private static NngProductInfo GetProductInfo(NngCommMsg msg)
        {
            var result = new NngProductInfo();
            var config = MfrConfigManager.GetProductInfoConfig();
            var boardconfig = MfrConfigManager.GetCommonBoardFeatureConfig();
            result.Host.Model = config.Model;
            result.Host.SN = config.SN;
            result.Host.Tag=config.Tag;
            result.Host.Name=config.Name;
            result.Host.FactoryName = config.FactoryName;
            result.Host.BoardID = config.BoardID;
            result.Host.ProductID = ServiceManager.Controller.ProductID;
            result.Host.Medium= ServiceManager.Controller.Feature.Medium;
            result.Host.ManufactureDate= config.ManufactureDate;
            result.Host.ExfactoryDate= config.ExfactoryDate;
            // NaN in either nominal bound is treated as unset and shows "----". For example, with
            // bounds 0 and 2, unit MPa, an Absolute pressure type and a gauge-type unit, the text
            // is "(0~2) MPa.a". A unit that is not gauge-type keeps its plain name.
            if (!double.IsNaN(boardconfig.NominalControlPressureUpper) && !double.IsNaN(boardconfig.NominalControlPressureLower))
            {
                var p = boardconfig.NominalControlPressureUnit;
                var pt = boardconfig.NominalControlPressurePType == PressureType.Absolute && p.PUnitType == PressureUnitType.Gauge ? $"{p.Name}.a" : p.Name;
                result.Host.ControlPressureRange = $"({boardconfig.NominalControlPressureLower}~{boardconfig.NominalControlPressureUpper}) {pt}";
            }
            else
                result.Host.ControlPressureRange = "----";
            // The executable path is relative to the current working directory, one level up;
            // Path.Combine with a single argument returns it unchanged. If the file is absent,
            // FirmwareVersion keeps its default. A ProductVersion of 1.2.3 gives "IXVOTRA V1.2.3".
            var file = Path.Combine("../IXVOTRA.exe");
            if (File.Exists(file))
            {
                var info = FileVersionInfo.GetVersionInfo("../IXVOTRA.exe");
                result.Host.FirmwareVersion = $"IXVOTRA V{info?.ProductVersion}";
            }

            result.Controller.SN= ServiceManager.Controller.Board.SerialNumber;
            result.Controller.HardWareVersion = ServiceManager.Controller.HardwareVersion.Text;
            result.Controller.FirmwareVersion = ServiceManager.Controller.FirmwareVersion.Text;
            // Electricals are added only when an ElectricalManager exists and it returns a
            // non-empty list. A null list is skipped because of the ?. comparison.
            if (ServiceManager.ElectricalManager != null)
            {
                var electricals = ServiceManager.ElectricalManager.GetElectricals();
                if (electricals?.Count > 0)
                {
                    foreach (var item in electricals)
                    {
                        result.Electricals.Add(new NngProductElectrical()
                        {
                            PortName = item.PortName,
                            SN=item.SN,
                            FirmwareVersion=item.FirmwareVersion.Text,
                            HardWareVersion= item.HardwareVersion.Text
                        });
                    }
                }
            }
           
            // Module order in the result is fixed by board type. A liquid board reports PMH, then
            // BPM, then ExtA. A gas board reports PMH, PML, ATM or BPM, then ExtA. Each module is
            // included only while it is online.
            if (ServiceManager.Controller.Board is LiquidControlBoard liquidBoard)
            {
                if (liquidBoard.IPMH.IsOnline)
                {
                    var module = LiquidControlBoard.Instance.IPMH;
                    var p = new NngProductPM()
                    {
                        PMType=BoardPMType.PMH,
                        SN = module.SN,
                        Version = module.SWVersion.Text
                    };
                    // Each pressure functional item of the module's channel adds one range entry,
                    // holding its range text and its accuracy converted to a string.
                    foreach (var item in module.Channel.PressureFunctionalItems)
                    {
                        p.Ranges.Add(new NngProductPMRange()
                        {
                            RangeText = item.InnerRange.RangeText,
                            Accuracy = item.InnerRange.Accuracy.ToString()
                        });
                    }
                    result.Modules.Add(p);
                }
                // On a liquid board the atmospheric reference module is always labelled BPM, and
                // its accuracy is always reported.
                if (liquidBoard.ATMRefModule.IsOnline)
                {
                    var module = ServiceManager.Controller.Board.ATMRefModule;
                    var p = new NngProductPM()
                    {
                        PMType = BoardPMType.BPM,
                        SN = module.SN,
                        Version = module.SWVersion.Text
                    };
                    foreach (var item in module.Channel.PressureFunctionalItems)
                    {
                        p.Ranges.Add(new NngProductPMRange()
                        {
                            RangeText = item.InnerRange.RangeText,
                            Accuracy = item.InnerRange.Accuracy.ToString()
                        });
                    }
                    result.Modules.Add(p);
                }
                // Only the first external module is reported, and it is always labelled ExtA.
                if (liquidBoard.IsExternalModuleOnline)
                {
                    var module = ServiceManager.Controller.Board.ExternalModules[0];
                    var p = new NngProductPM()
                    {
                        PMType = BoardPMType.ExtA,
                        SN = module.SN,
                        Version = module.SWVersion.Text
                    };
                    foreach (var item in module.Channel.PressureFunctionalItems)
                    {
                        p.Ranges.Add(new NngProductPMRange()
                        {
                            RangeText = item.InnerRange.RangeText,
                            Accuracy = item.InnerRange.Accuracy.ToString()
                        });
                    }
                    result.Modules.Add(p);
                }
            }
            else if (ServiceManager.Controller.Board is GasControlBoard gasBoard)
            {
                // The gas-board branch reads modules from the pattern-matched gasBoard rather than
                // from a static instance.
                if (gasBoard.IPMH.IsOnline)
                {
                    var module = gasBoard.IPMH;
                    var p = new NngProductPM()
                    {
                        PMType = BoardPMType.PMH,
                        SN = module.SN,
                        Version = module.SWVersion.Text
                    };
                    foreach (var item in module.Channel.PressureFunctionalItems)
                    {
                        p.Ranges.Add(new NngProductPMRange()
                        {
                            RangeText = item.InnerRange.RangeText,
                            Accuracy = item.InnerRange.Accuracy.ToString()
                        });
                    }
                    result.Modules.Add(p);
                }
                // PML is a gas-board module that has no counterpart in the liquid branch.
                if (gasBoard.IPML.IsOnline)
                {
                    var module = gasBoard.IPML;
                    var p = new NngProductPM()
                    {
                        PMType = BoardPMType.PML,
                        SN = module.SN,
                        Version = module.SWVersion.Text
                    };
                    foreach (var item in module.Channel.PressureFunctionalItems)
                    {
                        p.Ranges.Add(new NngProductPMRange()
                        {
                            RangeText = item.InnerRange.RangeText,
                            Accuracy = item.InnerRange.Accuracy.ToString()
                        });
                    }
                    result.Modules.Add(p);
                }

                if (gasBoard.ATMRefModule.IsOnline)
                {
                    var module = ServiceManager.Controller.Board.ATMRefModule;
                    // An inner atmospheric module is labelled ATM, and its ranges carry an empty
                    // accuracy. Any other atmospheric module is labelled BPM and keeps its
                    // accuracy.
                    var p = new NngProductPM()
                    {
                        PMType = module.IsInnerModule?BoardPMType.ATM: BoardPMType.BPM,
                        SN = module.SN,
                        Version = module.SWVersion.Text
                    };
                    foreach (var item in module.Channel.PressureFunctionalItems)
                    {
                        p.Ranges.Add(new NngProductPMRange()
                        {
                            RangeText = item.InnerRange.RangeText,
                            Accuracy =module.IsInnerModule? string.Empty : item.InnerRange.Accuracy.ToString()
                        });
                    }
                    result.Modules.Add(p);
                }
                // As in the liquid branch, only ExternalModules[0] is reported, labelled ExtA.
                if (gasBoard.IsExternalModuleOnline)
                {
                    var module = ServiceManager.Controller.Board.ExternalModules[0];
                    var p = new NngProductPM()
                    {
                        PMType = BoardPMType.ExtA,
                        SN = module.SN,
                        Version = module.SWVersion.Text
                    };
                    foreach (var item in module.Channel.PressureFunctionalItems)
                    {
                        p.Ranges.Add(new NngProductPMRange()
                        {
                            RangeText = item.InnerRange.RangeText,
                            Accuracy = item.InnerRange.Accuracy.ToString()
                        });
                    }
                    result.Modules.Add(p);
                }
            }
            return result;
        }

        /// <summary>
        /// Lists removable drives by root name, sorted with the default string ordering. Any
        /// exception is swallowed, so the reply holds the names added before the failure, or an
        /// empty list, and is never null.
        /// </summary>
        private static NngUDisks GetUDisks(NngCommMsg msg)
        {
            var paras = new NngUDisks();
            paras.UDisks=new List<string>();
            try
            {
                System.IO.DriveInfo.GetDrives()
                    .Where(o => o.DriveType == System.IO.DriveType.Removable)
                    .OrderBy(o => o.Name)
                    .ToList()
                    .ForEach(o =>
                    {
                        paras.UDisks.Add(o.Name);
                    });
            }
            catch (Exception)
            { 
            }
            return paras;
        }
    }
}
