/*
 * Turns decoded request messages into controller actions and replies. Each handler pulls a typed
 * model out of the message, reads or changes the live state of the liquid or gas control board,
 * and wraps the result in a reply model, mostly a boolean success flag. Single-output setters
 * follow a read-modify-write pattern: they snapshot every current output from the board's live
 * data, replace one field, and send the whole set back. Outputs not named in the request therefore
 * keep their present values. Calibration handlers map the wire role onto the board's role before
 * calling liquid board commands. Range handlers list the non-auto ranges of each online pressure
 * module and switch the controlled range, stopping automatic steps and resetting setpoint options
 * when the range really changes.
 */
using System;
using System.Linq;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using Obdalio.Message.NNG.CommMsg;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.NngService.ConfigHelper;
using IXVOTRA.ConfigCenter;
using Obdalio.Business;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using IXVOTRA.BLL.Controller.Calculator;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.App.Steps.Auto;
using Obdalio.Core;

namespace IXVOTRA.BLL.NngService
{
    /// <summary>
    ///  暂存服务端接收到客户端的请求，并实施客户端请求的操作
    /// </summary>
    internal partial class RepMgr
    {
        #region Private

        #region 液压部分
        /// <summary>
        /// Replaces only controlValveVinL in the snapshot from GetLiquidValvesStatus, so the other
        /// six outputs are resent with the values the board last reported.
        /// </summary>
        private static NngBooleanModel SetLiquidCircuitVInL(NngCommMsg msg)
        {
            var nngFloat = msg.GetNngModel<NngFloatModel>();
            var valvesStatus = GetLiquidValvesStatus();
            valvesStatus.controlValveVinL = nngFloat.FloatModel;
            var res = SetLiquidValvesStatus(valvesStatus);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Takes two floats in one message. Index 0 becomes controlValveVinL and index 1 becomes
        /// controlValveVoutL, and both go out in a single command. A null list, or one with fewer
        /// than two values, returns false without touching the board. Any entries past the second
        /// are ignored.
        /// </summary>
        private static NngBooleanModel SetLiquidCircuitVinLAndVoutL(NngCommMsg msg)
        {
            var nngListFloat = msg.GetNngModel<NngListFloatModel>();

            if (nngListFloat.ListValue == null || nngListFloat.ListValue.Count < 2)
                return new NngBooleanModel(false);

            var valvesStatus = GetLiquidValvesStatus();
            valvesStatus.controlValveVinL = nngListFloat.ListValue[0];
            valvesStatus.controlValveVoutL = nngListFloat.ListValue[1];
            var res = SetLiquidValvesStatus(valvesStatus);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Same read-modify-write as SetLiquidCircuitVInL, changing only controlValveVoutL.
        /// </summary>
        private static NngBooleanModel SetLiquidCircuitVOutL(NngCommMsg msg)
        {
            var nngFloat = msg.GetNngModel<NngFloatModel>();
            var valvesStatus = GetLiquidValvesStatus();
            valvesStatus.controlValveVoutL = nngFloat.FloatModel;
            var res = SetLiquidValvesStatus(valvesStatus);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Same pattern, changing only controlValveVinH.
        /// </summary>
        private static NngBooleanModel SetLiquidCircuitVInH(NngCommMsg msg)
        {
            var nngFloat = msg.GetNngModel<NngFloatModel>();
            var valvesStatus = GetLiquidValvesStatus();
            valvesStatus.controlValveVinH = nngFloat.FloatModel;
            var res = SetLiquidValvesStatus(valvesStatus);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Same pattern, changing only controlValveVoutH.
        /// </summary>
        private static NngBooleanModel SetLiquidCircuitVOutH(NngCommMsg msg)
        {
            var nngFloat = msg.GetNngModel<NngFloatModel>();
            var valvesStatus = GetLiquidValvesStatus();
            valvesStatus.controlValveVoutH = nngFloat.FloatModel;
            var res = SetLiquidValvesStatus(valvesStatus);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Same pattern, changing only pumpSourceOutput.
        /// </summary>
        private static NngBooleanModel SetLiquidCircuitPumpOut(NngCommMsg msg)
        {
            var nngFloat = msg.GetNngModel<NngFloatModel>();
            var valvesStatus = GetLiquidValvesStatus();
            valvesStatus.pumpSourceOutput = nngFloat.FloatModel;
            var res = SetLiquidValvesStatus(valvesStatus);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Same pattern, changing only pistonOutput.
        /// </summary>
        private static NngBooleanModel SetLiquidCircuitPistonOut(NngCommMsg msg)
        {
            var nngFloat = msg.GetNngModel<NngFloatModel>();
            var valvesStatus = GetLiquidValvesStatus();
            valvesStatus.pistonOutput = nngFloat.FloatModel;
            var res = SetLiquidValvesStatus(valvesStatus);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Snapshots the seven outputs from the liquid board's live control data into a named
        /// tuple. The tuple is a value type, so handlers can change fields of their copy freely.
        /// Nothing reaches the board until SetLiquidValvesStatus sends it.
        /// </summary>
        private static (byte switchingValve, float controlValveVinL, float controlValveVoutL, float controlValveVinH, float controlValveVoutH, float pumpSourceOutput, float pistonOutput) GetLiquidValvesStatus()
        {
            var curData = IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.Livedata.CtrlInformationData;
            return (curData.OpenCloseValves, curData.ControlValveVinL, curData.ControlValveVoutL, curData.ControlValveVinH, curData.ControlValveVoutH, curData.PumpSourceOutput, curData.PistonOutput);
        }
        /// <summary>
        /// Sends all seven outputs in one SetValvesStatus call, in the order the tuple declares
        /// them. That command's result is returned as the handler's success flag.
        /// </summary>
        private static bool SetLiquidValvesStatus((byte switchingValve, float controlValveVinL, float controlValveVoutL, float controlValveVinH, float controlValveVoutH, float pumpSourceOutput, float pistonOutput) valvesStatus)
        {
            return IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Commands.SetValvesStatus(
                                                       valvesStatus.switchingValve,
                                                       valvesStatus.controlValveVinL,
                                                       valvesStatus.controlValveVoutL,
                                                       valvesStatus.controlValveVinH,
                                                       valvesStatus.controlValveVoutH,
                                                       valvesStatus.pumpSourceOutput,
                                                       valvesStatus.pistonOutput);
        }
        /// <summary>
        /// Overwrites every field of the snapshot from the request, so the board receives exactly
        /// the client's seven values and none of the values read first.
        /// </summary>
        private static NngBooleanModel SetControllerLiquidValveStatus(NngCommMsg arg)
        {
            var vStatus = arg.GetNngModel<NngControllerValveStatus>();
            var valvesStatus = GetLiquidValvesStatus();

            valvesStatus.switchingValve = vStatus.SwitchingValve;
            valvesStatus.controlValveVinL = vStatus.ControllerValveVinL;
            valvesStatus.controlValveVoutL = vStatus.ControllerValveVoutL;
            valvesStatus.controlValveVinH = vStatus.ControllerValveVinH;
            valvesStatus.controlValveVoutH = vStatus.ControllerValveVoutH;
            valvesStatus.pumpSourceOutput = vStatus.ControllerPumpSourceOutput;
            valvesStatus.pistonOutput = vStatus.ControllerPistonOutput;

            var res = SetLiquidValvesStatus(valvesStatus);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Only a liquid board is handled: a true request sets IsBoardStopOutput to false, and a
        /// false request sets it to true. On any other board nothing is changed and false is
        /// returned.
        /// </summary>
        private static NngBooleanModel SetLoadExpanderProcessStartOrStop(NngCommMsg msg)
        {
            var nngFloat = msg.GetNngModel<NngBooleanModel>();
            var res = false;
            if (ServiceManager.Controller.Board.IsLiquidControl)//液压
            {
                IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IsBoardStopOutput = !nngFloat.BooleanValue;
                res = true;
            }
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Reads the liquid board's live control data. The reply holds the seven outputs plus the
        /// two control pressures and the pump and piston speeds. The request message itself is not
        /// read.
        /// </summary>
        private static NngControllerValveStatus GetControllerLiquidValveStatus(NngCommMsg arg)
        {
            var valvesStatus = new NngControllerValveStatus();
            var curData = IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.Livedata.CtrlInformationData;

            valvesStatus.ControllerPressurePMH = curData.ControlPMHPressure;
            valvesStatus.ControllerPressurePML = curData.ControlPMLPressure;
            valvesStatus.SwitchingValve = curData.OpenCloseValves;
            valvesStatus.ControllerValveVinL = curData.ControlValveVinL;
            valvesStatus.ControllerValveVoutL = curData.ControlValveVoutL;
            valvesStatus.ControllerValveVinH = curData.ControlValveVinH;
            valvesStatus.ControllerValveVoutH = curData.ControlValveVoutH;
            valvesStatus.ControllerPumpSourceOutput = curData.PumpSourceOutput;
            valvesStatus.ControllerPistonOutput = curData.PistonOutput;
            valvesStatus.ControllerPumpSpeed = curData.PumpSpeed;
            valvesStatus.ControllerPistonSpeed = curData.PistonSpeed;
            return valvesStatus;
        }
        #endregion

        #region 气体部分
        /// <summary>
        /// Sends the client's full gas output model as it arrives, without reading the board's
        /// current state first.
        /// </summary>
        private static NngBooleanModel SetGasControlOutput_All(NngCommMsg msg)
        {
            var value = msg.GetNngModel<NngGasControlOutput>();
            var res = SetGasControlOutput(value);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Read-modify-write on the gas board: the current outputs are read, only VIn is replaced,
        /// and the full set is sent back.
        /// </summary>
        private static NngBooleanModel SetGasControlOutput_VIn(NngCommMsg msg)
        {
            var value = msg.GetNngModel<NngFloatModel>();
            var ctrlOutput = GetGasControlOutput();
            ctrlOutput.VIn = value.FloatModel;
            var res = SetGasControlOutput(ctrlOutput);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Same pattern, changing only VOut.
        /// </summary>
        private static NngBooleanModel SetGasControlOutput_VOut(NngCommMsg msg)
        {
            var value = msg.GetNngModel<NngFloatModel>();
            var ctrlOutput = GetGasControlOutput();
            ctrlOutput.VOut = value.FloatModel;
            var res = SetGasControlOutput(ctrlOutput);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Same pattern, changing only the pump value, which is read from PumpPWM in
        /// GetGasControlOutput.
        /// </summary>
        private static NngBooleanModel SetGasControlOutput_Pump(NngCommMsg msg)
        {
            var value = msg.GetNngModel<NngFloatModel>();
            var ctrlOutput = GetGasControlOutput();
            ctrlOutput.Pump = value.FloatModel;
            var res = SetGasControlOutput(ctrlOutput);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Same pattern for a boolean valve, changing only VVent; the valve setters below differ
        /// only in the field they change.
        /// </summary>
        private static NngBooleanModel SetGasControlOutput_Vent(NngCommMsg msg)
        {
            var value = msg.GetNngModel<NngBooleanModel>();
            var ctrlOutput = GetGasControlOutput();
            ctrlOutput.VVent = value.BooleanValue;
            var res = SetGasControlOutput(ctrlOutput);
            return new NngBooleanModel(res);
        }
        private static NngBooleanModel SetGasControlOutput_V1(NngCommMsg msg)
        {
            var value = msg.GetNngModel<NngBooleanModel>();
            var ctrlOutput = GetGasControlOutput();
            ctrlOutput.V1 = value.BooleanValue;
            var res = SetGasControlOutput(ctrlOutput);
            return new NngBooleanModel(res);
        }
        private static NngBooleanModel SetGasControlOutput_V2(NngCommMsg msg)
        {
            var value = msg.GetNngModel<NngBooleanModel>();
            var ctrlOutput = GetGasControlOutput();
            ctrlOutput.V2 = value.BooleanValue;
            var res = SetGasControlOutput(ctrlOutput);
            return new NngBooleanModel(res);
        }
        private static NngBooleanModel SetGasControlOutput_V3(NngCommMsg msg)
        {
            var value = msg.GetNngModel<NngBooleanModel>();
            var ctrlOutput = GetGasControlOutput();
            ctrlOutput.V3 = value.BooleanValue;
            var res = SetGasControlOutput(ctrlOutput);
            return new NngBooleanModel(res);
        }
        private static NngBooleanModel SetGasControlOutput_V4(NngCommMsg msg)
        {
            var value = msg.GetNngModel<NngBooleanModel>();
            var ctrlOutput = GetGasControlOutput();
            ctrlOutput.V4 = value.BooleanValue;
            var res = SetGasControlOutput(ctrlOutput);
            return new NngBooleanModel(res);
        }
        private static NngBooleanModel SetGasControlOutput_V5(NngCommMsg msg)
        {
            var value = msg.GetNngModel<NngBooleanModel>();
            var ctrlOutput = GetGasControlOutput();
            ctrlOutput.V5 = value.BooleanValue;
            var res = SetGasControlOutput(ctrlOutput);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Guarded V5 setter. When the request opens V5 and both IPMH and IPML are online, the live
        /// HighPMPressure_kPa is compared with 1.5 times the IPML range span. Example: a span of
        /// 100 kPa gives a limit of 150 kPa, so a reading of 160 kPa refuses the request and
        /// returns false without sending anything. Closing V5, or either module being offline,
        /// skips the check.
        /// </summary>
        private static NngBooleanModel SetSafetyGasControlOutPut_V5(NngCommMsg msg)
        {
            var value = msg.GetNngModel<NngBooleanModel>();
            if (value.BooleanValue)
            {
                if (GasControlBoard.Instance.IPMH.IsOnline && GasControlBoard.Instance.IPML.IsOnline)
                {
                    double cur_pressure_kpa = GasControlBoard.Instance.Livedata.HighPMPressure_kPa;
                    // The span is converted from the channel's own pressure unit to kPa so both
                    // sides of the comparison use the same unit.
                    double rangeMax_pressure_kpa = PressureUnit.ConverttoKPa(GasControlBoard.Instance.IPML.Channel.Range.Span, GasControlBoard.Instance.IPML.Channel.PUnit);
                    if (cur_pressure_kpa > rangeMax_pressure_kpa * 1.5)
                    {
                        return new NngBooleanModel(false);
                    }
                }
            }

            var ctrlOutput = GetGasControlOutput();
            ctrlOutput.V5 = value.BooleanValue;
            var res = SetGasControlOutput(ctrlOutput);
            return new NngBooleanModel(res);
        }
        private static NngBooleanModel SetGasControlOutput_V6(NngCommMsg msg)
        {
            var value = msg.GetNngModel<NngBooleanModel>();
            var ctrlOutput = GetGasControlOutput();
            ctrlOutput.V6 = value.BooleanValue;
            var res = SetGasControlOutput(ctrlOutput);
            return new NngBooleanModel(res);
        }
        private static NngBooleanModel SetGasControlOutput_IV(NngCommMsg msg)
        {
            var value = msg.GetNngModel<NngBooleanModel>();
            var ctrlOutput = GetGasControlOutput();
            ctrlOutput.IV = value.BooleanValue;
            var res = SetGasControlOutput(ctrlOutput);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Builds a full output model from the gas board's live data, giving the single-field
        /// setters a complete base to change and resend.
        /// </summary>
        private static NngGasControlOutput GetGasControlOutput()
        {
            var livedata = GasControlBoard.Instance.Livedata;
            return new NngGasControlOutput()
            {
                VIn = livedata.VIn,
                VOut = livedata.VOut,
                Pump = livedata.PumpPWM,
                VVent = livedata.VVentState,
                V1 = livedata.V1State,
                V2 = livedata.V2State,
                V3 = livedata.V3State,
                V4 = livedata.V4State,
                V5 = livedata.V5State,
                V6 = livedata.V6State,
                IV = livedata.IVState,
            };
        }
        /// <summary>
        /// Packs the eight valve booleans into one byte, one bit each, from VVent at bit 0 up to IV
        /// at bit 7. For example, VVent and V3 on give 0x01 | 0x08 = 0x09. The byte and the three
        /// analog values go in one SetToManualControlMode call, so every gas output write goes
        /// through that command.
        /// </summary>
        private static bool SetGasControlOutput(NngGasControlOutput ctrlOutput)
        {
            byte valveBit = 0x00;
            if (ctrlOutput.VVent)
                valveBit = (byte)(valveBit | 0x01);
            if (ctrlOutput.V1)
                valveBit = (byte)(valveBit | 0x02);
            if (ctrlOutput.V2)
                valveBit = (byte)(valveBit | 0x04);
            if (ctrlOutput.V3)
                valveBit = (byte)(valveBit | 0x08);
            if (ctrlOutput.V4)
                valveBit = (byte)(valveBit | 0x10);
            if (ctrlOutput.V5)
                valveBit = (byte)(valveBit | 0x20);
            if (ctrlOutput.V6)
                valveBit = (byte)(valveBit | 0x40);
            if (ctrlOutput.IV)
                valveBit = (byte)(valveBit | 0x80);

            return GasControlBoard.Commands.SetToManualControlMode(ctrlOutput.VIn, ctrlOutput.VOut, ctrlOutput.Pump, valveBit);
        }

        #endregion

        #region 校准相关
        /// <summary>
        /// Starts or stops self-calibration of the requested type on the liquid board, with the
        /// wire role mapped by GetCalibrationRole.
        /// </summary>
        private static NngBooleanModel SetSelfCalibration(NngCommMsg msg)
        {
            var cali = msg.GetNngModel<NngSelfCalibration>();

            var res = IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Commands.SelfCalibration(cali.SelfCalibrationType, cali.IsStart, GetCalibrationRole(cali.Role));
            return new NngBooleanModel(res);
        }
        private static NngBooleanModel RestoreSelfCalibration(NngCommMsg msg)
        {
            var intgerModel = msg.GetNngModel<NngIntgerModel>();

            // The integer is cast to byte, so only its low eight bits reach the board; for
            // example, 257 becomes 1.
            var res = IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Commands.RestoreCalibration((byte)intgerModel.IntgerValue);
            return new NngBooleanModel(res);
        }
        private static NngBooleanModel SetSelfCalibrationDate(NngCommMsg msg)
        {
            var selfCali = msg.GetNngModel<NngSelfCalibrationDate>();

            // Date.Value requires the request to carry a date; the type and role are mapped the
            // same way as in SetSelfCalibration.
            var res = IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Commands.SetSelfCalibrationDate(selfCali.SelfCalibrationType, GetCalibrationRole(selfCali.Role), selfCali.Date.Value);
            return new NngBooleanModel(res);
        }
        /// <summary>
        /// Only the type and role of the request are read. The board's out date is returned when
        /// the query succeeds, and a reply with no date when it fails.
        /// </summary>
        private static NngSelfCalibrationDate GetSelfCalibrationDate(NngCommMsg msg)
        {
            var selfCali = msg.GetNngModel<NngSelfCalibrationDate>();

            DateTime cDate;
            DateTime? date = IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard
                .Commands.GetSelfCalibrationDate(selfCali.SelfCalibrationType,
                GetCalibrationRole(selfCali.Role), out cDate)
                ? cDate : new DateTime?();

            return new NngSelfCalibrationDate(date);
        }
        /// <summary>
        /// Only AccuracyCalibration maps to User; every other wire role maps to Manufacturer.
        /// </summary>
        private static CalibrationRole GetCalibrationRole(NngCalibrationRole nngRole)
        {
            var role = CalibrationRole.User;
            if (nngRole != NngCalibrationRole.AccuracyCalibration) role = CalibrationRole.Manufacturer;
            return role;
        }
        #endregion

        #region 测量量程选择

        /// <summary>
        /// Reports the selection mode, the logical id of the controlled range, and one entry per
        /// online pressure module. A liquid board reports IPMH and the first external module. A gas
        /// board reports IPMH and IPML, plus the first external module only when its feature allows
        /// external control. Any other board type gets the mode and index with an empty module
        /// list.
        /// </summary>
        private static NngControlRangeInfo GetRangeInfo(NngCommMsg msg)
        {
            var rangeInfo = new NngControlRangeInfo();
            var controlOption = ServiceManager.Controller.ControlOption.Clone();
            rangeInfo.Mode = controlOption.RangeSelectionMode;
            rangeInfo.SelectedControlRangeIndex = ServiceManager.Controller.SelectedControllingFuncItem.LogicalId;

            if (ServiceManager.Controller.Board is IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard liquidBoard)//液体
            {
                if (liquidBoard.IPMH.IsOnline)
                {
                    var high_pmRange = GetNngControlPM(liquidBoard.IPMH, BoardPMType.PMH, rangeInfo.SelectedControlRangeIndex);
                    rangeInfo.Modules.Add(high_pmRange);
                }

                if (liquidBoard.IsExternalModuleOnline)
                {
                    var external_pmRange = GetNngControlPM(liquidBoard.ExternalModules[0], BoardPMType.ExtA, rangeInfo.SelectedControlRangeIndex);
                    rangeInfo.Modules.Add(external_pmRange);
                }
                return rangeInfo;
            }

            if (ServiceManager.Controller.Board is GasControlBoard gasBoard)//气体
            {
                if (gasBoard.IPMH.IsOnline)
                {
                    var high_pmRange = GetNngControlPM(gasBoard.IPMH, BoardPMType.PMH, rangeInfo.SelectedControlRangeIndex);
                    rangeInfo.Modules.Add(high_pmRange);
                }

                if (gasBoard.IPML.IsOnline)
                {
                    var low_pmRange = GetNngControlPM(gasBoard.IPML, BoardPMType.PML, rangeInfo.SelectedControlRangeIndex);
                    // When IPMH is also online, the IPML entry takes IPMH's unit as its auto-range
                    // unit, with ".a" appended for absolute pressure. Both gas modules then show
                    // one auto-range unit.
                    if (gasBoard.IPMH.IsOnline)
                    {
                        low_pmRange.AutoRangePUnitId = gasBoard.IPMH.Channel.PUnit.Id;
                        low_pmRange.AutoRangePUnitText = gasBoard.IPMH.Channel.PType == Obdalio.Core.PressureType.Absolute ? $"{gasBoard.IPMH.Channel.PUnit.Name}.a" : gasBoard.IPMH.Channel.PUnit.Name;
                    }
                    rangeInfo.Modules.Add(low_pmRange);
                }

                if (gasBoard.GasFeature.IsSupplyExternalPMControl && gasBoard.IsExternalModuleOnline)
                {
                    var external_pmRange = GetNngControlPM(gasBoard.ExternalModules[0], BoardPMType.ExtA, rangeInfo.SelectedControlRangeIndex);
                    rangeInfo.Modules.Add(external_pmRange);
                }
            }
            return rangeInfo;
        }

        /// <summary>
        /// Describes one module: its auto-range unit text, with ".a" for absolute pressure, then
        /// one range entry for every functional item of its channel except auto-range items.
        /// </summary>
        private static NngControlPM GetNngControlPM(TelveriaPressureModule telveriaPM, BoardPMType pMType, int selectedControlRangeIndex)
        {
            var nngControlPM = new NngControlPM()
            {
                BoardPMType = pMType,
                AutoRangePUnitId = telveriaPM.Channel.PUnit.Id,
                AutoRangePUnitText = telveriaPM.Channel.PType == PressureType.Absolute ? $"{telveriaPM.Channel.PUnit.Name}.a" : telveriaPM.Channel.PUnit.Name
            };

            foreach (var o in telveriaPM.Channel.PressureFunctionalItems.Where(o => !o.IsAutoRange))
            {
                var item = new NngControlPMRange();
                item.RangeId = o.Id.ToString();
                item.RangeText = o.RangeText;
                item.RangeTextWithoutUnit = o.RangeTextWithoutUnit;
                item.UnitText = o.PType == PressureType.Absolute ? $"{o.PUnit.Name}.a" : o.PUnit.Name;
                // RangeIndex keeps the last decimal digit of LogicalId, so 23 gives 3 and the name
                // R3. ControlRangeIndex keeps the whole 23, which is the value a client sends back
                // to select it.
                item.RangeIndex = o.LogicalId % 10;
                item.RangeIndexName = $"R{item.RangeIndex}";
                // An item is marked selected when its LogicalId equals the logical id of the
                // controlled range.
                item.IsSelected = selectedControlRangeIndex == o.LogicalId;
                item.ControlRangeIndex = o.LogicalId;
                item.URV = o.URV;
                item.LRV = o.LRV;
                nngControlPM.Ranges.Add(item);
            }
            return nngControlPM;
        }

        /// <summary>
        /// Unwraps the logical id and delegates to the internal overload, returning its result as
        /// the reply.
        /// </summary>
        private static NngBooleanModel SetRangeSelectedIndex(NngCommMsg msg)
        {
            bool res = false;
            var rangeInfo = msg.GetNngModel<NngIntgerModel>();
            res = SetRangeSelectedIndex(rangeInfo.IntgerValue);
            return new NngBooleanModel(res);
        }

        /// <summary>
        /// Switches the controlled range to the controllable item with the given logical id. An
        /// unknown id returns false with nothing changed or saved. The range already being
        /// controlled returns true at once, also without saving.
        /// </summary>
        internal static bool SetRangeSelectedIndex(int LogicalId)
        {
            bool res = false;
            var _funcItem = ServiceManager.Controller.ControlableFuncItems.FirstOrDefault(o => o.LogicalId == LogicalId);
            if (_funcItem != null)
            {
                if (ServiceManager.Controller.SelectedControllingFuncItem.Id == _funcItem.Id)
                {
                    return true;
                }

                // In manual mode a gas or liquid board accepts a new range at once when it is on
                // the same pressure module as the current one, and returns true before stopping
                // automatic steps, switching to measure or saving the choice. A range on another
                // module, or auto mode, goes on to the full switch below.
                if (ServiceManager.Controller.ControlOption.RangeSelectionMode == RangeSelectionMode.Manual)//手动模式下测量量程可以不属同一个压力模块
                {
                    var board = ServiceManager.Controller.Board;
                    if (board.IsLiquidControl)
                    {
                        if (_funcItem.Channel.Module.Id == ServiceManager.Controller.SelectedControllingFuncItem.Channel.Module.Id)
                            return true;
                    }
                    else if (_funcItem.Channel.Module.Id == ServiceManager.Controller.SelectedControllingFuncItem.Channel.Module.Id)
                    {
                        return true;
                    }
                }

                // Any automatic steps that are running are stopped before the range changes.
                if (AutoStepManager.Instance.RunningState != AutoStepRunningState.Stopped && AutoStepManager.Instance.RunningState != AutoStepRunningState.Unkown)
                {
                    AutoStepManager.Instance.Stop();
                }
                // Control mode is left for measure before switching. Auto-ranging on the new
                // channel is then enabled only when the selection mode is Auto.
                if (ServiceManager.Controller.SelectedControllingFuncItem.Id != _funcItem.Id)
                {
                    if (ServiceManager.Controller.Status == ControllerRunningStatus.Control)
                    {
                        ServiceManager.Controller.SetMeasure();
                    }

                    (_funcItem.Channel as PressureChannel)?.SetIsAutoRangeEnabled(ServiceManager.Controller.ControlOption.RangeSelectionMode == RangeSelectionMode.Auto);

                    // Setpoint limits are recomputed for the new range and merged with the saved
                    // auto-step config, but only when the switch succeeded.
                    res = ServiceManager.Controller.SetSelectedPressureFunctionItem(_funcItem);
                    if (res)//重置Setpoints
                    {
                        var speedninfo = ServiceManager.Controller.CalculateSetpointRangeForFunctionItem(_funcItem);
                        AutoStepManager.Instance.SetOption(AutoStepConfigHelper.ConvertAutoStepOption(UserConfigManager.GetAutoStepConfig(), speedninfo));
                    }
                }
                else
                {
                    res = true;
                }

                // The requested logical id is saved once this point is reached, whether or not the
                // switch succeeded.
                ControllerConfigHelper.SaveRangeSlectionConfig(LogicalId);
            }
            return res;
        }
        #endregion

        #region 暂时用不上的
        /// <summary>
        /// Returns the setup info built by GetNngControlSetupInfo; the request message is not read.
        /// </summary>
        private static NngControlSetupInfo GetControlSetupInfo(NngCommMsg msg)
        {
            var ctrSetupInfo = GetNngControlSetupInfo();
            return ctrSetupInfo;
        }
        #endregion

        #endregion
    }
}
