/*
 * Serves request messages for the RepMgr partial class. It reports the user's protocol choice
 * together with the manufacturer's instruction list, and it checks whether a gateway address is
 * already held by a network interface. It also binds MethodName keys to static handlers for
 * configuration backup/restore and for gas/liquid controller operations. Each handler decodes its
 * model from the message with GetNngModel, calls ConfigBackupHelper, ServiceManager.Controller or
 * GasControlBoard.Instance, and wraps the result in a reply model. The handlers are private, so
 * the InitHandler methods are how incoming messages reach them.
 */
using Obdalio.Business;
using Obdalio.Business.PressureModule;
using Obdalio.Message.NNG.CommMsg;

using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.ConfigBackup;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.Common.Enum;
using IXVOTRA.BLL.Controller.Gas.Board;

using System.Linq;


namespace IXVOTRA.BLL.NngService
{
    internal partial class RepMgr
    {
        #region 通讯设置

        /// <summary>
        /// 通讯协议列表
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngCommunicationProtocolList GetCommunicationProtocolList(NngCommMsg msg)
        {
            // Selected carries the user's chosen protocol name, and ProtocolList carries the
            // manufacturer's instruction items with their enable and configurability flags, so the
            // client sees both in one reply.
            NngCommunicationProtocolList protocolModel = new NngCommunicationProtocolList();

            // Config.ProtocolConfig 用户配置
            var userConfig = IXVOTRA.ConfigCenter.UserConfigManager.GetProtocolConfig();
            // An empty or missing user choice falls back to "SCPI", so Selected is never empty in
            // the reply. A stored name other than empty is passed through unchanged.
            protocolModel.Selected = string.IsNullOrEmpty(userConfig.Selected) ? "SCPI" : userConfig.Selected;

            // Config.Instruction.InstructionConfig 厂家配置
            var mfrConfig = IXVOTRA.ConfigCenter.MfrConfigManager.GetInstructionConfig();
            // Items are copied in manufacturer order with no filtering or de-duplication. A
            // disabled item is still listed, only with Enable set to false.
            foreach (var item in mfrConfig.Items)
            {
                protocolModel.ProtocolList.Add(new NngCommunicationProtocolList.ProtocolInfo(item.Name, item.Enable, item.IsSupportConfig));
            }

            return protocolModel;
        }

        #region 以太网通讯checkbox点击后，判断网关是否冲突

        /// <summary>
        /// 检查是否已有网口的网关在使用客户端所设置的网关
        /// </summary>
        /// <param name="orderGateWay"></param>
        /// <returns>false没被使用，true被使用</returns>
        private static bool CheckGateWayIsUsed(string orderGateWay)
        {
            // flag starts false and is only ever set to true, so one matching interface makes the
            // result true. The loop does not stop at the first hit and always walks through every
            // interface.
            bool flag = false;
            //getall
            System.Net.NetworkInformation.NetworkInterface[] networks = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            // GetAllNetworkInterfaces also returns interfaces that are down, so a gateway
            // configured on a disconnected port still counts as used.
            foreach (System.Net.NetworkInformation.NetworkInterface network in networks)
            {
                System.Net.NetworkInformation.IPInterfaceProperties ip = network.GetIPProperties();
                System.Net.NetworkInformation.GatewayIPAddressInformationCollection value = ip.GatewayAddresses;
                // Only the first gateway address of each interface is compared. An interface with
                // several gateways is judged by its first one, and an interface with none yields
                // null, which the next check skips.
                string ip4Add = value.FirstOrDefault()?.Address.ToString();
                if (!string.IsNullOrEmpty(ip4Add) && ip4Add == orderGateWay)
                {
                    flag = true;
                }
            }

            return flag;
        }



        #endregion


        #endregion

        #region 配置管理

        /// <summary>
        /// Binds the four configuration-management method names to their handlers. All four decode
        /// the same NngConfigBackup model and return an NngBooleanModel built from the helper's
        /// result.
        /// </summary>
        private static void InitHandler_ConfigurationManagement()
        {
            RepService.RegisterMessageHandler(MethodName.ConfigBackup, ConfigBackup);//49
            RepService.RegisterMessageHandler(MethodName.ConfigRestore, ConfigRestore);//50
            RepService.RegisterMessageHandler(MethodName.ConfigRestoreFromLast, ConfigRestoreFromLast);//51
            RepService.RegisterMessageHandler(MethodName.ConfigUnZip, ConfigUnZip);//52
        }




        /// <summary>
        /// 备份配置
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel ConfigBackup(NngCommMsg msg)
        {
            // Name and Role come from the client. Role alone decides whether the manufacturer flag
            // is set.
            var model = msg.GetNngModel<NngConfigBackup>();

            // Only PasswordRole.Manufacturer passes true for the manufacturer flag, and every
            // other role passes false. The two trailing true arguments are fixed for every
            // request, and the helper's boolean result is sent back unchanged.
            var res = IXVOTRA.ConfigCenter.ConfigBackupHelper.Backup(model.Name, model.Role == IXVOTRA.Common.Enum.PasswordRole.Manufacturer, true, true);
            return new NngBooleanModel(res);
        }

        /// <summary>
        /// 恢复配置
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel ConfigRestore(NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngConfigBackup>();

            // Uses the same mapping as ConfigBackup. Name selects the backup to restore, and the
            // Manufacturer role sets the flag.
            var res = IXVOTRA.ConfigCenter.ConfigBackupHelper.Restore(model.Name, model.Role == IXVOTRA.Common.Enum.PasswordRole.Manufacturer, true, true);
            return new NngBooleanModel(res);
        }

        /// <summary>
        /// 恢复上次配置
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel ConfigRestoreFromLast(NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngConfigBackup>();

            // Only Role is read here. model.Name is not passed, because the helper restores the
            // last configuration rather than a named backup.
            var res = IXVOTRA.ConfigCenter.ConfigBackupHelper.RestoreFormLast(model.Role == IXVOTRA.Common.Enum.PasswordRole.Manufacturer, true, true);
            return new NngBooleanModel(res);
        }

        /// <summary>
        /// 备份解压
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel ConfigUnZip(NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngConfigBackup>();

            // Only Name is used, so the caller's role has no effect on unzipping.
            var res = IXVOTRA.ConfigCenter.ConfigBackupHelper.UnZip(model.Name);
            return new NngBooleanModel(res);
        }

        #endregion

        #region 气液控制器

        /// <summary>
        /// Several keys are bound to handlers with different names. SwitchTest goes to
        /// SetSwitchTest, the control-board serial-number keys go to
        /// GetControlSerialNumber/SetControlSerialNumber, and the FeRAM keys go to
        /// GetFeRAMData/SetFeRAMData. Search by the handler name, not by the key, when tracing a
        /// request.
        /// </summary>
        private static void InitHandler_Controller()
        {
            #region 通用
            RepService.RegisterMessageHandler(MethodName.SetVent, SetVent);//82
            RepService.RegisterMessageHandler(MethodName.SetMeasure, SetMeasure);//83
            RepService.RegisterMessageHandler(MethodName.SetControl, SetControl);//84
            RepService.RegisterMessageHandler(MethodName.SetExhaust, SetExhaust);//149

            // 目标值设定
            RepService.RegisterMessageHandler(MethodName.GetTargetInfo, GetTargetInfo);//85
            // SetTarget and SetTargetLimit are separate keys, so a client changing both sends two
            // messages.
            RepService.RegisterMessageHandler(MethodName.SetTarget, SetTarget);//86
            RepService.RegisterMessageHandler(MethodName.SetTargetLimit, SetTargetLimit);//87
            RepService.RegisterMessageHandler(MethodName.GetIsManaualZeroConditionMatched, GetIsManaualZeroConditionMatched);//234


            // 手动调零
            RepService.RegisterMessageHandler(MethodName.SetZero, SetZero);//89
            // Zeroing of the external gas pressure module has its own key, separate from SetZero.
            RepService.RegisterMessageHandler(MethodName.SetGasExtPMZero, SetGasExtPMZero);//321

            // 液体增减路开关
            RepService.RegisterMessageHandler(MethodName.SetLiveDataRunningMode, SetLiveDataRunningMode);//91
            RepService.RegisterMessageHandler(MethodName.SetLiquidCircuitViso, SetLiquidCircuitViso);//92
            RepService.RegisterMessageHandler(MethodName.SetLiquidCircuitVInL, SetLiquidCircuitVInL);//93
            RepService.RegisterMessageHandler(MethodName.SetLiquidCircuitVOutL, SetLiquidCircuitVOutL);//94
            RepService.RegisterMessageHandler(MethodName.SetLiquidCircuitVInH, SetLiquidCircuitVInH);//95
            RepService.RegisterMessageHandler(MethodName.SetLiquidCircuitVOutH, SetLiquidCircuitVOutH);//96
            RepService.RegisterMessageHandler(MethodName.SetLiquidCircuitPumpOut, SetLiquidCircuitPumpOut);//97
            RepService.RegisterMessageHandler(MethodName.SetLiquidCircuitPistonOut, SetLiquidCircuitPistonOut);//98
            // Switching the low inlet and outlet valves together is a separate key from switching
            // each valve alone.
            RepService.RegisterMessageHandler(MethodName.SetLiquidCircuitVinLAndVoutL, SetLiquidCircuitVinLAndVoutL);//295
            RepService.RegisterMessageHandler(MethodName.SetControllerLiquidValveStatus, SetControllerLiquidValveStatus);//285
            RepService.RegisterMessageHandler(MethodName.GetControllerLiquidValveStatus, GetControllerLiquidValveStatus);//284
            RepService.RegisterMessageHandler(MethodName.SetLoadExpanderProcessStartOrStop, SetLoadExpanderProcessStartOrStop);//357

            RepService.RegisterMessageHandler(MethodName.SetGasControlOutput_All, SetGasControlOutput_All);//99
            RepService.RegisterMessageHandler(MethodName.SetGasControlOutput_VIn, SetGasControlOutput_VIn);//100
            RepService.RegisterMessageHandler(MethodName.SetGasControlOutput_VOut, SetGasControlOutput_VOut);//101
            RepService.RegisterMessageHandler(MethodName.SetGasControlOutput_Pump, SetGasControlOutput_Pump);//102
            RepService.RegisterMessageHandler(MethodName.SetGasControlOutput_Vent, SetGasControlOutput_Vent);//103
            RepService.RegisterMessageHandler(MethodName.SetGasControlOutput_V1, SetGasControlOutput_V1);//104
            RepService.RegisterMessageHandler(MethodName.SetGasControlOutput_V2, SetGasControlOutput_V2);//105
            RepService.RegisterMessageHandler(MethodName.SetGasControlOutput_V3, SetGasControlOutput_V3);//106
            RepService.RegisterMessageHandler(MethodName.SetGasControlOutput_V4, SetGasControlOutput_V4);//107
            RepService.RegisterMessageHandler(MethodName.SetGasControlOutput_V5, SetGasControlOutput_V5);//108
            // The safety variant for V5 is registered under its own key next to the plain V5
            // output.
            RepService.RegisterMessageHandler(MethodName.SetSafetyGasControlOutPut_V5, SetSafetyGasControlOutPut_V5);//296
            RepService.RegisterMessageHandler(MethodName.SetGasControlOutput_V6, SetGasControlOutput_V6);//109
            RepService.RegisterMessageHandler(MethodName.SetGasControlOutput_IV, SetGasControlOutput_IV);//110

            // 传感器自校
            RepService.RegisterMessageHandler(MethodName.SetSelfCalibration, SetSelfCalibration);//111
            RepService.RegisterMessageHandler(MethodName.RestoreSelfCalibration, RestoreSelfCalibration);//112
            RepService.RegisterMessageHandler(MethodName.SetSelfCalibrationDate, SetSelfCalibrationDate);//113
            RepService.RegisterMessageHandler(MethodName.GetSelfCalibrationDate, GetSelfCalibrationDate);//114

            // 量程选择
            RepService.RegisterMessageHandler(MethodName.GetRangeInfo, GetRangeInfo);//115
            RepService.RegisterMessageHandler(MethodName.SetRangeSelectedIndex, SetRangeSelectedIndex);//116

            // 控制设定
            RepService.RegisterMessageHandler(MethodName.GetControlSetupInfo, GetControlSetupInfo);//117
            RepService.RegisterMessageHandler(MethodName.RestoreControlSetupInfo, RestoreControlSetupInfo);//118
            RepService.RegisterMessageHandler(MethodName.SetRangeSelectionMode, SetRangeSelectionMode);//192
            RepService.RegisterMessageHandler(MethodName.SetControllerMode, SetControllerMode);//190
            // The _NotSave variant is registered separately from SetControllerMode, so the client
            // chooses which behaviour to use by the key it sends.
            RepService.RegisterMessageHandler(MethodName.SetControllerMode_NotSave, SetControllerMode_NotSave);//191
            RepService.RegisterMessageHandler(MethodName.SetPressureType, SetPressureType);//119
            RepService.RegisterMessageHandler(MethodName.SetSlewRate, SetSlewRate);//120
            RepService.RegisterMessageHandler(MethodName.SetVentSlewRate, SetVentSlewRate);//290
            // SetVentSlewRate and its _Max_NotSave variant are separate keys with separate
            // handlers.
            RepService.RegisterMessageHandler(MethodName.SetVentSlewRate_Max_NotSave, SetVentSlewRate_Max_NotSave);//291
            RepService.RegisterMessageHandler(MethodName.SetVentPressure, SetVentPressure);//292
            RepService.RegisterMessageHandler(MethodName.SetStability, SetStability);//121
            RepService.RegisterMessageHandler(MethodName.SetHeightCorrection, SetHeightCorrection);//138
            RepService.RegisterMessageHandler(MethodName.SetTare, SetTare);//140
            RepService.RegisterMessageHandler(MethodName.SetAutoZero, SetAutoZero);//90
            RepService.RegisterMessageHandler(MethodName.SetVolumeOption, SetVolumeOption);//297
            RepService.RegisterMessageHandler(MethodName.SetZeroPointControlStrategy, SetZeroPointControlStrategy);//300
            RepService.RegisterMessageHandler(MethodName.GetEnableSetPType, GetEnableSetPType);//301
            RepService.RegisterMessageHandler(MethodName.SetVentConvertMeasure, SetVentConvertMeasure);//339
            RepService.RegisterMessageHandler(MethodName.SetFixedATMPV, SetFixedATMPV);//340
            RepService.RegisterMessageHandler(MethodName.SetMuteControl, SetMuteControl);//341
            RepService.RegisterMessageHandler(MethodName.SetSetPointStrategy, SetSetPointStrategy);//358

            // 操作值设置
            RepService.RegisterMessageHandler(MethodName.SetOperationInfo, SetOperationInfo);//7
            RepService.RegisterMessageHandler(MethodName.SetOperationInfoReset, SetOperationInfoReset);//199
            RepService.RegisterMessageHandler(MethodName.GetValueStepModeRange, GetValueStepModeRange);//286
            RepService.RegisterMessageHandler(MethodName.SetValueStepModeStep, SetValueStepModeStep);//142
            RepService.RegisterMessageHandler(MethodName.GetCustomStepPointsSetting, GetCustomStepPointsSetting);//342
            RepService.RegisterMessageHandler(MethodName.SetCustomStepPoints, SetCustomStepPoints);//343
            RepService.RegisterMessageHandler(MethodName.SetMoveToThePrevious, SetMoveToThePrevious);//143
            RepService.RegisterMessageHandler(MethodName.SetMoveToTheNext, SetMoveToTheNext);//144
            RepService.RegisterMessageHandler(MethodName.SetManualStepMode, SetManualStepMode);//145

            // 工序诊断
            RepService.RegisterMessageHandler(MethodName.SetProcessDiagnosticItem, SetProcessDiagnosticItem);//146
            RepService.RegisterMessageHandler(MethodName.GetProcessDiagnosticMessages, GetProcessDiagnosticMessages);//147

            // BOOSTER
            RepService.RegisterMessageHandler(MethodName.SetBoosterReturn, SetBoosterReturn);//150

            // 容积表 (CPC6000只有回填，并无具体参数的标定。全部委托由机内执行) MethodName=12开头的指令
            // 用于生成容量表的各种系统测试
            RepService.RegisterMessageHandler(MethodName.SetForwardPush, SetForwardPush);//151
            RepService.RegisterMessageHandler(MethodName.SetReversePush, SetReversePush);//152
            RepService.RegisterMessageHandler(MethodName.SetForwardStart, SetForwardStart);//154
            RepService.RegisterMessageHandler(MethodName.SetForwardStop, SetForwardStop);//153

            // 网络连接
            RepService.RegisterMessageHandler(MethodName.GetNngIPMLIPMH, GetNngIPMLIPMH);//155

            // 风扇控制
            RepService.RegisterMessageHandler(MethodName.GetFanInfo, GetFanInfo);//176
            RepService.RegisterMessageHandler(MethodName.SetFanInfo, SetFanInfo);//177
            #endregion

            // CPC-6204气路诊断专用
            RepService.RegisterMessageHandler(MethodName.SwitchTest, SetSwitchTest);//235
            // V13.08 快速初始化项目中仅在变更范围是需要弹出提示框提示重新进行初始化动作
            RepService.RegisterMessageHandler(MethodName.GetParametersPreview, GetParametersPreview);//193

            // BLE/Wifi
            RepService.RegisterMessageHandler(MethodName.StartBoardLiveData, StartBoardLiveData);//270 //控制器状态、实时数据
            // Live-data streaming is controlled by a start key and a stop key, each bound to its
            // own handler.
            RepService.RegisterMessageHandler(MethodName.StopBoardLiveData, StopBoardLiveData);//271 //控制器状态、实时数据

            //工具菜单
            RepService.RegisterMessageHandler(MethodName.GetParameterSetting, GetParameterSetting);//293

            // 充气增压产品相关项目—是否全部方式控制
            RepService.RegisterMessageHandler(MethodName.SetSystemControlPressureRange, SetSystemControlPressureRange);//318 充气增压项目

            // V14.02
            RepService.RegisterMessageHandler(MethodName.SetBoardPMFilter, SetBoardPMFilter);//350
            RepService.RegisterMessageHandler(MethodName.SetElectronicDecompressorShootThrough, SetElectronicDecompressorShootThrough);//352
            RepService.RegisterMessageHandler(MethodName.SetZeroReturnerLimitPressurekPa, SetZeroReturnerLimitPressurekPa);//356

            // 序列号相关
            RepService.RegisterMessageHandler(MethodName.GetControlBoardSerialNumber, GetControlSerialNumber);//298
            // The serial-number handlers are defined at the end of this file, under names that
            // differ from their keys.
            RepService.RegisterMessageHandler(MethodName.SetControlBoardSerialNumber, SetControlSerialNumber);//299

            // CPC6604-01
            RepService.RegisterMessageHandler(MethodName.SetGasSourcePMZero, SetGasSourcePMZero);//313
            RepService.RegisterMessageHandler(MethodName.SetGasPumpExhaustProcess, SetGasPumpExhaustProcess);//314

            // FeRAM信息 新增功能
            RepService.RegisterMessageHandler(MethodName.GetControllerFeRAM, GetFeRAMData);//324
            // The FeRAM read and write keys are bound to GetFeRAMData and SetFeRAMData.
            RepService.RegisterMessageHandler(MethodName.SetControllerFeRAM, SetFeRAMData);//325

            //软件模式下，模块在线方式调试	选择时直接增加计算选项
            RepService.RegisterMessageHandler(MethodName.SetBoardLivedata, SetBoardLivedata);//333

            // V15.06
            RepService.RegisterMessageHandler(MethodName.GetControllerBoardConnectionState, GetControllerBoardConnectionState);//370 共线
            // V15.07
            RepService.RegisterMessageHandler(MethodName.GetCalculatePressureSupplyAbility, GetCalculatePressureSupplyAbility);//372
        }



        /// <summary>
        /// 计算可控的量程范围
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngControllerRange GetCalculatePressureSupplyAbility(NngCommMsg msg)
        {
            ///传入激活的量程，计算自动选择量程时的量程范围，关系到丰宝图片的控制  
            var para = msg.GetNngModel<NngControllerParameters>();

            //计算新的输出压力下的量程如何选择
            var punit = Obdalio.Core.Units.GetUnitById(para.PUnitId) as Obdalio.Core.PressureUnit;
            // The client's requested pressure type and unit are the target of the conversion
            // below. The calculated range arrives in the controller's own type and unit.
            var ptype = para.PressureType;
            NngControllerRange range = new NngControllerRange();
            // Finds the selected range by LogicalId among the controllable items. If several items
            // share an id, the first one wins.
            var fItem = ServiceManager.Controller.ControlableFuncItems.FirstOrDefault(o => o.LogicalId == para.SelectedRangeLogicalId);
            // With no matching item, only IsSuccess is set to false, and every other reply field
            // keeps its default value.
            if (fItem == null)
            {
                range.IsSuccess = false;
            }
            else
            {
                // The Auto flag is true only for RangeSelectionMode.Auto and false for any other
                // mode. The result r holds Lrv/Urv together with its own PType and PUnit.
                var r = ServiceManager.Controller.CalculateSetpointRangeForFunctionItem(fItem,
                    (para.RangeSelectionMode == RangeSelectionMode.Auto));
                var lowVal = r.Lrv;
                var upVal = r.Urv;

                // A vacuum request is converted as gauge. Only the local ptype changes;
                // para.PressureType is left as received.
                if (ptype == Obdalio.Core.PressureType.Vacuum)//气压计量程单位都相对大气压,转成表压
                    ptype = Obdalio.Core.PressureType.Gauge;

                // The range is first built in the calculated type and unit, then Update converts
                // it into the requested ptype and punit. The same 7 is passed to both calls.
                var nr = new Obdalio.Business.Pressure.TPressureRange("", r.PType, r.PUnit, lowVal, upVal, 7);
                nr.Update(nr, ptype, punit, 7);

                // Every reply field is read from the converted nr, so the values, texts, decimals
                // and unit all follow the client's requested unit and type.
                range.LRV = nr.LRV;
                range.LRVText = nr.LRVText;
                range.URV = nr.URV;
                range.URVText = nr.URVText;
                range.RangeText = nr.RangeText;
                range.RangeTextWithoutUnit = nr.RangeTextWithoutUnit;
                range.Decimals = nr.Decimals;
                range.Digitals = nr.Digits;
                range.UnitId = nr.Unit.Id;
                // The ".a" suffix is added only when the range is absolute and the unit is a
                // gauge-type unit. For example, an absolute range in a gauge-type unit named "kPa"
                // is shown as "kPa.a", while a gauge range stays "kPa".
                range.UnitText = ((nr.PType == Obdalio.Core.PressureType.Absolute) && (nr.PUnit.PUnitType == Obdalio.Core.PressureUnitType.Gauge)) ?
                                           nr.PUnit.Name + ".a" : nr.PUnit.Name;//绝压后缀 
                range.UnitCommunicationText = nr.PUnit.CommunicationName;

                range.IsSuccess = true;
            }
            return range;
        }



        private static NngStringModel GetControllerBoardConnectionState(NngCommMsg msg)
        {
            // The connection status is sent as its ToString text, so the client has to compare
            // against those names.
            NngStringModel model = new NngStringModel(ServiceManager.Controller.Board.ConnectionStatus.ToString());

            return model;
        }
        private static NngBooleanModel SetGasPumpExhaustProcess(NngCommMsg msg)
        {
            var rst = false;
            // Both conditions must hold: the board is not in liquid control, and the gas feature
            // reports pump-assembly support. Otherwise the reply is false and the board is not
            // called.
            if (!ServiceManager.Controller.Board.IsLiquidControl && GasControlBoard.Instance.GasFeature.IsPumpAssemblySupport)
            {
                rst = GasControlBoard.Instance.SetGasPumpExhaustProcess();
            }
            return new NngBooleanModel(rst);
        }

        private static NngBooleanModel SetGasSourcePMZero(NngCommMsg msg)
        {
            var rst = false;
            // On a liquid-control board the reply is false and the message body is not decoded.
            if (!ServiceManager.Controller.Board.IsLiquidControl)
            {
                var model = msg.GetNngModel<NngBooleanModel>();
                // BooleanValue selects the sensor: true zeroes the positive-supply module, and
                // false zeroes the vacuum-supply module.
                if (model.BooleanValue)
                {
                    var pm = GasControlBoard.Instance.PositiveSupplyPM;
                    // An offline module gets no zero command, and the reply stays false.
                    if (pm.IsOnline)
                    {
                        rst = pm.PMCommands.Zero(0);
                    }
                }
                else
                {
                    var pm = GasControlBoard.Instance.VaccumSupplyPM;
                    if (pm.IsOnline)
                    {
                        rst = pm.PMCommands.Zero(0);
                    }
                }
            }
            return new NngBooleanModel(rst);
        }

        private static NngBooleanModel SetControlSerialNumber(NngCommMsg arg)
        {
            var model = arg.GetNngModel<NngStringModel>();
            var flag = false;
            // A null model skips the write and replies false.
            if (model != null)
            {
                flag = ServiceManager.Controller.Board.SetSerialNumber(model.StringValue);
            }

            return new NngBooleanModel(flag);
        }

        private static NngStringModel GetControlSerialNumber(NngCommMsg arg)
        {
            var number = string.Empty;
            // The reply carries whatever GetSerialNumber writes to the out parameter. number
            // starts as an empty string, which is what the client gets if nothing is written.
            var flag = ServiceManager.Controller.Board.GetSerialNumber(out number);

            return new NngStringModel(number);
        }

        #endregion
    }
}
