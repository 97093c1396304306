/*
 * Wraps the liquid controller board's commands as request and reply exchanges: each public method
 * packs its arguments into a byte payload, sends an iCppiTelegram to this board's Address through
 * the inherited Dispatcher, and reports success only when the reply casts to iCppiTelegram and
 * IsStatusOk accepts it. Getters then decode fixed offsets of the reply Block into out parameters,
 * which keep preset fallback values when the exchange fails. Many methods also pass the command
 * id, a text form of their arguments and the result to
 * LiquidControlBoard.Instance.AddOperationDataCommand, so they rely on that shared singleton. The
 * explicit IControlCommands members route generic controller calls onto these methods, and
 * SetControlStatus keeps the last mode the board accepted.
 */
using System.Collections.Generic;
using System.Text;
using Obdalio.Business;
using Obdalio.Comm;
using Obdalio.Comm.Client;
using Obdalio.Core;
using Obdalio.DotNetEx;
using Obdalio.Protocols;
using Obdalio.Protocols.Cppi;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.BLL.Controller.Liquid.Board
{
    /// <summary>
    /// Command set for one liquid controller board, usable either directly or through the
    /// IControlCommands view.
    /// </summary>
    public class LiquidControlCommands : CppiCommands, IControlCommands
    {
        /// <summary>
        /// Address and Dispatcher, used by every command below, come from the CppiCommands base
        /// built here from the link and the board's bus address.
        /// </summary>
        public LiquidControlCommands( ICommClient commClient, byte address)
            : base(commClient, address)
        { }

        #region private fields


        /// <summary>
        /// Last operating mode the board confirmed; it starts as Unkown so callers can tell that no
        /// mode change has succeeded yet.
        /// </summary>
        private ControllerRunningStatus _PreLoadExpenderProcessControlStatus = ControllerRunningStatus.Unkown;

        #endregion

        #region interface IControlCommands

        /// <summary>
        /// The interface hands out this same object, so callers holding IControlCommands can reach
        /// the full CppiCommands surface without a second connection.
        /// </summary>
        CppiCommands IControlCommands.Commands
        {
            get { return this; }
        }

        /// <summary>
        /// Explicit interface members only forward; the version queries use the base class
        /// implementations rather than anything specific to the liquid board.
        /// </summary>
        bool IControlCommands.GetFirmwareVersion(out XVersion swVersion)
        {
            return base.GetFirmwareVersion(out swVersion);
        }

        bool IControlCommands.GetHardwareVersion(out XVersion hwVersion)
        {
            return base.GetHardwareVersion(out hwVersion);
        }

        /// <summary>
        /// Forwards to the public method of the same name below, which reads the loader version as
        /// ASCII text.
        /// </summary>
        bool IControlCommands.GetLoaderFirmwareVersion(out XVersion loaderSWVersion)
        {
            return GetLoaderFirmwareVersion(out loaderSWVersion);
        }

        /// <summary>
        /// Forwards to the public overload, which hands the work to ControlBoard together with this
        /// board's Dispatcher.
        /// </summary>
        bool IControlCommands.GetFirmwareVersionEx(out XVersion swVersion, out string crcCheck, out string buildTime)
        {
            return GetFirmwareVersionEx(out swVersion, out crcCheck, out buildTime);
        }

        /// <summary>
        /// Only the mode byte for Vent is sent through SetControlStatus, so success also updates
        /// the cached mode.
        /// </summary>
        bool IControlCommands.SetToVent(float intVentPressure_kPa, float slewRate_kPa_s)
        {
            return SetControlStatus(ControllerRunningStatus.Vent);
        }

        /// <summary>
        /// Switches the board to Measure through SetControlStatus, which records the mode on
        /// success.
        /// </summary>
        bool IControlCommands.SetToMeasure()
        {
            return SetControlStatus(ControllerRunningStatus.Measure);
        }

        /// <summary>
        /// The target is sent first and &amp;&amp; short-circuits, so if the board rejects the
        /// target pressure the Control mode request is never sent and the cached mode stays as it
        /// was.
        /// </summary>
        bool IControlCommands.SetToControl(float targetPressure_kPa, float slewRate_kPa_s)
        {
            return this.SetTargetPressure((float)targetPressure_kPa) &&
                   SetControlStatus(ControllerRunningStatus.Control);
        }

        /// <summary>
        /// Switches the board to Exhaust through SetControlStatus.
        /// </summary>
        bool IControlCommands.SetToExhaust()
        {
            return SetControlStatus(ControllerRunningStatus.Exhaust);
        }

        /// <summary>
        /// Forwards to the public method, which sends 1 for true and 0 for false.
        /// </summary>
        bool IControlCommands.SetZeroEnableForAbs(bool enableDelta)
        {
            return SetZeroEnableForAbs(enableDelta);
        }

        /// <summary>
        /// Forwards only openedRatio to SetExternalVent, which clamps it to the 0 to 1 range before
        /// sending.
        /// </summary>
        bool IControlCommands.SetExternalVentValveOpenedRatio(bool isControlledByHost, float openedRatio)
        {
            return this.SetExternalVent(openedRatio);
        }

        /// <summary>
        /// Forwards to the public method that sends the value as a four-byte float.
        /// </summary>
        bool IControlCommands.SetFixedATMPV_kPa_Abs(float value_kPa_Abs)
        {
            return SetFixedATMPV_kPa_Abs(value_kPa_Abs);
        }

        #endregion

        #region public methods

       /// <summary>
       /// Builds no telegram here; ControlBoard.GetFirmwareVersionEx does the exchange using this
       /// instance's Dispatcher and fills all three outputs.
       /// </summary>
       public bool GetFirmwareVersionEx(out XVersion fwVersion, out string crcCheck, out string buildTimeStr)
        {
            return BLL.Controller.Board.ControlBoard.GetFirmwareVersionEx(Dispatcher, out fwVersion, out crcCheck, out buildTimeStr);
        }

        /// <summary>
        /// Reads the loader firmware version as text; on any failure the out value is
        /// XVersion.Default and false is returned.
        /// </summary>
        public bool GetLoaderFirmwareVersion(out XVersion fwLoaderVersion)
        {
            fwLoaderVersion = XVersion.Default;
            // The request carries no payload; the reply block holds the version string.
            iCppiTelegram rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.GetLoaderFirmwareVersion)) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                // Decodes rsp.Length bytes of the block starting at offset 0 as ASCII and stores
                // the result as the version text, without parsing it into numbers.
                string s = Encoding.ASCII.GetString(rsp.Block, 0, rsp.Length);
                fwLoaderVersion.Text = s;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置外部补压阀指令
        /// </summary>
        /// <param name="openRatio">开启比例</param>
        /// <returns></returns>
        public bool SetExternalVent(float openRatio)
        {
            // Clamps the ratio before encoding, so 1.3 becomes 1 and -0.2 becomes 0; the logged
            // value is the clamped one, not what the caller passed.
            if (openRatio < 0f) openRatio = 0f;
            else if (openRatio > 1f) openRatio = 1f;
            // The float goes out as four bytes from XBitConverter with the false flag, the same
            // encoding the getters in this class decode with ToSingle(…, false).
            byte[] bytesOpenRatio = XBitConverter.GetBytes(openRatio, false);
            var rsp =
                Dispatcher.Execute(new iCppiTelegram(Address, CID.SetExternalVent, bytesOpenRatio)) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.SetExternalVent, $"{openRatio}", ret);
            return ret;
        }

        /// <summary>
        /// Read-only to callers; within this class it changes only in SetControlStatus after the
        /// board accepts a mode.
        /// </summary>
        public ControllerRunningStatus PreLoadExpenderProcessControlStatus
        {
            get { return this._PreLoadExpenderProcessControlStatus; }
            private set
            {
                this._PreLoadExpenderProcessControlStatus = value;
            }
        }

        /// <summary>
        /// Sends a mode change and, on success, caches the mode in
        /// PreLoadExpenderProcessControlStatus.
        /// </summary>
        public bool SetControlStatus(ControllerRunningStatus value)
        {
            // Only Measure, Control, Vent and Exhaust are sent; any other value, such as Unkown,
            // returns false with nothing sent, logged or cached.
            if (value == ControllerRunningStatus.Measure ||
                    value == ControllerRunningStatus.Control ||
                    value == ControllerRunningStatus.Vent ||
                    value == ControllerRunningStatus.Exhaust)
            {
                // The payload is the single enum value narrowed to a byte, so the enum's numeric
                // values must match the board's mode codes.
                var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_OPER_MODE_SET,
                                                                new byte[] { (byte)value })) as iCppiTelegram;
                var ret = iCppiTelegram.IsStatusOk(rsp);
                LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.CHECMDC_OPER_MODE_SET, value.ToString(), ret);
                // On a rejected or missing reply the cached mode keeps its previous value, so it
                // always reflects the last mode the board confirmed.
                if (ret)
                {
                    this.PreLoadExpenderProcessControlStatus = value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Queries the board's current mode; when the exchange fails, status is Measure and false
        /// is returned, so callers must check the result before trusting status.
        /// </summary>
        public bool GetControlStatus(out ControllerRunningStatus status)
        {
            status = ControllerRunningStatus.Measure;
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_OPER_MODE_GET)) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.CHECMDC_OPER_MODE_GET, null, ret);
            if (ret)
            {
                // The first reply byte is cast straight to ControllerRunningStatus, so a code with
                // no named member still comes through as a raw enum value.
                status = (ControllerRunningStatus)rsp.Block[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置目标压力
        /// </summary>
        /// <param name="valuekPa"></param>
        /// <returns></returns>
        public bool SetTargetPressure(float valuekPa)
        {
            // Encodes the target as a four-byte float in the same form GetTargetPressure decodes.
            byte[] byteBuffer = XBitConverter.GetBytes(valuekPa, false);
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_TARGET_PRESSURE_SET, byteBuffer)) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.CHECMDC_TARGET_PRESSURE_SET, $"{valuekPa}", ret);
            return ret;
        }

        /// <summary>
        /// 获取目标压力
        /// </summary>
        /// <param name="valuekPa"></param>
        /// <returns></returns>
        public bool GetTargetPressure(out float valuekPa)
        {
            // Zero is the fallback reported when the query fails.
            valuekPa = 0f;
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_TARGET_PRESSURE_GET)) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.CHECMDC_TARGET_PRESSURE_GET, null, ret);
            if (ret)
            {
                // The target is the float in bytes 0 to 3 of the reply.
                valuekPa = XBitConverter.ToSingle(rsp.Block, 0, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取压力模块的量程
        /// </summary>
        /// <param name="ctrlModuleType"></param>
        /// <param name="lrv"></param>
        /// <param name="urv"></param>
        /// <param name="unitId"></param>
        /// <param name="pType"></param>
        /// <returns></returns>
        public bool GetControlModuleRange(byte ctrlModuleType, out float lrv, out float urv, out short unitId, out PressureType pType)
        {
            // NaN limits, unit 0 and Gauge are what callers see when the query fails or the reply
            // is too short.
            lrv = urv = float.NaN;
            unitId = 0;
            pType = PressureType.Gauge;
            // The one-byte payload selects which control module's range is read.
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_CONTROL_MODULE_RANGE_GET,
                new byte[] { ctrlModuleType })) as iCppiTelegram;
            // A reply shorter than 10 bytes is treated, and logged, as a failure even if its
            // status is OK, which keeps the fixed-offset reads below in range.
            var ret = iCppiTelegram.IsStatusOk(rsp) && rsp.Block.Length >= 10;
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.CHECMDC_CONTROL_MODULE_RANGE_GET, $"{ctrlModuleType}", ret);
            if (ret)
            {
                // Layout: bytes 0 to 3 lower range value, 4 to 7 upper range value, byte 8 a board
                // unit code translated by PressureUnitMap into a system unit id, byte 9 the
                // pressure type.
                lrv = XBitConverter.ToSingle(rsp.Block, 0, false);
                urv = XBitConverter.ToSingle(rsp.Block, 4, false);
                unitId = PressureUnitMap.GetSystemUnitId(rsp.Block[8]);
                pType = (PressureType)rsp.Block[9];
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置控制压力范围
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public bool SetControlPressureRange(LiquidControlPressureRangeConfig config)
        {
            // The request body comes entirely from LiquidControlPressureRangeConfig.GetBytes; this
            // exchange is not logged.
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_CTRL_MODULE_RNG_SET, 
                    LiquidControlPressureRangeConfig.GetBytes(config))) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取控制压力范围
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public bool GetControlPressureRange(out LiquidControlPressureRangeConfig config)
        {
            // config stays null on failure, so callers must check the return value before using
            // it.
            config = null;
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_CTRL_MODULE_RNG_GET)) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                // The whole reply block is handed to LiquidControlPressureRangeConfig.Parse, which
                // sets the layout the board must return.
                config = LiquidControlPressureRangeConfig.Parse(rsp.Block);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置控制模块量程适配模式，与设置控制模块的量程一致
        /// </summary>
        /// <param name="isAutoRange">自动量程适配为true，手动量程适配为false</param>
        /// <param name="ctrlModuleRange">控制模块量程</param>
        /// <returns></returns>
        public bool SetControlModuleRange(bool isAutoRange, byte ctrlModuleRange)
        {
            // The payload is the single ctrlModuleRange byte.
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_CONTROL_MODULE_SET_ID,
                    new byte[] { ctrlModuleRange })) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.CHECMDC_CONTROL_MODULE_SET_ID, $"{ctrlModuleRange}",ret);
            return ret;
        }

        /// <summary>
        /// 获取液体台上的实时数据
        /// </summary>
        /// <param name="liveDataType"></param>
        /// <param name="live"></param>
        /// <returns></returns>
        public bool GetLiveData(LiquidBoardLiveDataType liveDataType, byte expander, out LiquidBoardLiveData live)
        {
            // Requests one live data record, selected by the data type byte followed by the
            // expander byte.
            live = default(LiquidBoardLiveData);
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_LIVE_DATA_GET,
                        new byte[] { (byte)liveDataType, expander })) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                // A reply with OK status still fails here when LiquidBoardLiveData.TryParse
                // rejects the block, and then nothing is recorded.
                if (LiquidBoardLiveData.TryParse(rsp.Block, out live))
                {
                    // Parsed live data goes to AddOperationData, not the command log used by the
                    // setters, so the board singleton keeps a record of each successful read.
                    LiquidControlBoard.Instance.AddOperationData(live);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///设置控制参数
        /// </summary>
        /// <param name="controlParams"></param>
        /// <returns></returns>
        public bool SetControlParameters(LiquidControlSettingParameters controlParams)
        {
            // The payload is the parameters' own Telegram bytes, and the log stores their JSON
            // form so the exact values sent can be reviewed.
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_CONTROL_PARAMETER_SET, controlParams.Telegram)) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.CHECMDC_CONTROL_PARAMETER_SET, IXVOTRA.Common.CommonMethod.JsonSerialize<LiquidControlSettingParameters>(controlParams), ret);
            return ret;
        }

        /// <summary>
        /// 获取自动校准量程
        /// </summary>
        /// <param name="lowerkPa"></param>
        /// <param name="upperkPa"></param>
        /// <param name="pType"></param>
        /// <returns></returns>
        public bool GetAutoTuneRange(out float lowerkPa, out float upperkPa, out PressureType pType)
        {
            // NaN limits and a pressure type of -1 cast to the enum are what callers see on
            // failure.
            lowerkPa = upperkPa = float.NaN;
            pType = (PressureType)(-1);
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_CALIBRATION_RANGE_GET)) as iCppiTelegram;
            // At least 9 bytes are required: two four-byte floats for the lower and upper limits,
            // then one byte for the pressure type.
            var ret = iCppiTelegram.IsStatusOk(rsp) && rsp.Block.Length >= 9;
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.CHECMDC_CALIBRATION_RANGE_GET, null, ret);
            if (ret)
            {
                lowerkPa = XBitConverter.ToSingle(rsp.Block, 0, false);
                upperkPa = XBitConverter.ToSingle(rsp.Block, 4, false);
                // Only a byte value of 1 maps to Absolute; 0 and every other value are reported as
                // Gauge.
                pType = rsp.Block[8] == 1 ? PressureType.Absolute : PressureType.Gauge;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 自校准
        /// </summary>
        /// <param name="selfCalibrationType"></param>
        /// <param name="isStart"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        public bool SelfCalibration(byte selfCalibrationType, bool isStart, CalibrationRole role)
        {
            // The three-byte payload is the calibration type, then 0 to start or 1 to stop, then
            // the role; isStart true therefore sends 0.
            var rsp =
                Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_AUTO_TUNE, new byte[] {selfCalibrationType,
                                (byte)(isStart?0:1),(byte)role })) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.CHECMDC_AUTO_TUNE,$"{selfCalibrationType},{(byte)(isStart ? 0 : 1)},{role.ToString()}", ret);
            return ret;
        }

        /// <summary>
        /// 恢复校准
        /// </summary>
        /// <param name="selfCalibrationType"></param>
        /// <returns></returns>
        public bool RestoreCalibration(byte selfCalibrationType)
        {
            // Sends the calibration type as the only payload byte to the restore command and logs
            // it.
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_RESTORE_MAIN_TUNING, new byte[] { selfCalibrationType })) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.CHECMDC_RESTORE_MAIN_TUNING, $"{selfCalibrationType}", ret);
            return ret;
        }

        /// <summary>
        /// 设置校准时间
        /// </summary>
        /// <param name="selfCalibrationType"></param>
        /// <param name="calRole"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool SetSelfCalibrationDate(byte selfCalibrationType, CalibrationRole calRole, System.DateTime date)
        {
            // The year is sent as two bytes, high then low, followed by month and day, so a year
            // of 0x07D0 goes out as 0x07, 0xD0.
            var rsp = Dispatcher.Execute(
                new iCppiTelegram(Address, CID.CHECMDC_TUNING_DATE_SET, new byte[] { selfCalibrationType,
                    (byte)calRole, (byte)(date.Year >> 8), (byte)date.Year, (byte)date.Month, (byte)date.Day })) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.CHECMDC_TUNING_DATE_SET, $"{selfCalibrationType},{calRole.ToString()},{date.ToString()}", ret);
            return ret;
        }
        /// <summary>
        /// 获取自校准时间
        /// </summary>
        /// <param name="selfCalibrationType"></param>
        /// <param name="calRole"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool GetSelfCalibrationDate(byte selfCalibrationType, CalibrationRole calRole, out System.DateTime date)
        {
            // Now is the fallback date when the query fails or the reply cannot form a date.
            date = System.DateTime.Now;
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, (ushort)CID.CHECMDC_SELF_TUNING_DATE_GET,
                new byte[] { selfCalibrationType, (byte)calRole })) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                try
                {
                    // Decodes the same year-high, year-low, month, day layout that
                    // SetSelfCalibrationDate sends.
                    int year = (rsp.Block[0] << 8 | rsp.Block[1]);
                    int month = rsp.Block[2];
                    int day = rsp.Block[3];
                    // A block shorter than four bytes, or values such as month 0 or day 32, make
                    // the indexing or the DateTime constructor throw; the catch turns that into
                    // false with date still at Now.
                    date = new System.DateTime(year, month, day);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 清除异常
        /// </summary>
        /// <returns></returns>
        public bool ClearException()
        {
            // The single payload byte 1 is sent with the clear-exception command; no payload
            // variation is offered and the exchange is not logged.
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_CLEAR_EXCEPTION, new byte[] { 1 })) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///  写入测量档案数据
        /// </summary>
        /// <returns></returns>
        public bool WriteBMPCalData(BMPCalData dbsData)
        {
            // The payload comes from the data object's own Telegram, and the exchange runs with an
            // iCppiPolicy built from 1000 rather than the default used by most commands here.
            var rsp = Dispatcher.Execute(
                new iCppiTelegram(Address, CID.CHECMDC_ARCHIVES_MEASURE_DATA_SET, dbsData.Telegram),
                new iCppiPolicy(1000)) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                return true;
            }
            return false;
        }

        public bool RestoreBMPCalData(CalibrationRole role)
        {
            // Sends the calibration role as the single payload byte, with the same 1000 policy
            // used by the other archive commands.
            var rsp = Dispatcher.Execute(
               new iCppiTelegram(Address, CID.CHECMDC_ARCHIVES_MEASURE_DATA_RESTORE, new byte[] { (byte)role }),
               new iCppiPolicy(1000)) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true either with parsed archive data or, when the board reports that none
        /// exists, with an empty BMPCalData.
        /// </summary>
        public bool ReadBMPCalData(CalibrationRole role, out BMPCalData dbsData)
        {
            // A fresh object is preset so the no-data error path below still returns a non-null
            // value.
            dbsData = new BMPCalData();
            var rsp = Dispatcher.Execute(
                new iCppiTelegram(Address, CID.CHECMDC_ARCHIVES_MEASURE_DATA_GET,
                    new byte[] { (byte)role })) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                // With an OK status the result rests on TryParse, which also sets dbsData, so a
                // parse failure returns false.
                if (BMPCalData.TryParse(role, rsp.Block, out dbsData))
                    return true;
            }
            else
            {
                // A C-class error carrying F_NOSELFTUNEDATE means nothing is stored for that role;
                // it counts as success and leaves dbsData as the fresh empty object.
                if (iCppiTelegram.IsStatusCError(rsp))
                {
                    if (rsp.ErrorCode == (short)CPPIC_ERR.F_NOSELFTUNEDATE)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sends an eight-byte block: the four offset bytes, then year high, year low, month and
        /// day of the calibration date.
        /// </summary>
        public bool WriteBMPCalOffset(float offset, System.DateTime calDate)
        {
            byte[] bOfs = XBitConverter.GetBytes(offset, false);
            byte[] block = new byte[] {
                bOfs[0],bOfs[1],bOfs[2],bOfs[3],(byte)(calDate.Year >> 8),(byte)(calDate.Year),
                (byte)calDate.Month,(byte)calDate.Day
            };
            var rsp = Dispatcher.Execute(
                new iCppiTelegram(Address, CID.CHECMDC_TEST_ARCHIVES_OFFSET_SET, block),
                new iCppiPolicy(1000)) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the archived offset and date; calibrated tells a stored value apart from the
        /// all-zero empty state.
        /// </summary>
        public bool ReadBMPCalOffset(out float offset, out System.DateTime calDate, out bool calibrated)
        {
            // Defaults for failure: not calibrated, offset NaN, date Now.
            calibrated = false;
            offset = float.NaN;
            calDate = System.DateTime.Now;
            var rsp = Dispatcher.Execute(
                new iCppiTelegram(Address, CID.CHECMDC_TEST_ARCHIVES_OFFSET_GET),
                new iCppiPolicy(1000)) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                // An OK reply shorter than 8 bytes falls through to false.
                if (rsp.Block.Length >= 8)
                {
                    offset = XBitConverter.ToSingle(rsp.Block, 0, false);
                    // A zero offset together with four zero date bytes marks an empty record: true
                    // is returned but calibrated stays false and calDate stays Now.
                    if (XMath.IsEqual(offset, 0f) &&
                        rsp.Block[4] == 0 && rsp.Block[5] == 0 && rsp.Block[6] == 0 && rsp.Block[7] == 0)
                    {
                        calibrated = false;
                    }
                    else
                    {
                        // Otherwise bytes 4 to 7 rebuild the date as year high, year low, month,
                        // day, mirroring WriteBMPCalOffset.
                        calDate = new System.DateTime(rsp.Block[4] << 8 | rsp.Block[5], (int)rsp.Block[6],
                            (int)rsp.Block[7]);
                        calibrated = true;
                    }
                    return true;
                }
            }
            else if (iCppiTelegram.IsStatusCError(rsp))
            {
                // A C-class error with F_NOARCHIVEDATE also means no record; it returns true with
                // offset NaN and calibrated false.
                if (rsp.ErrorCode == (short)CPPIC_ERR.F_NOARCHIVEDATE)
                {
                    return true;
                }
            }
            return false;
        }

        public bool RestoreBMPCalOffset()
        {
            // Sends the offset restore command with no payload under the same 1000 policy as the
            // other archive commands.
            var rsp = Dispatcher.Execute(
               new iCppiTelegram(Address, CID.CHECMDC_TEST_ARCHIVES_OFFSET_RESTORE),
               new iCppiPolicy(1000)) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                return true;
            }
            return false;
        }

        public bool ClearAutoZeroingShift()
        {
            // Sends the single byte 1 to the pressure-diagnosis clear command; the exchange is not
            // logged.
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_CLEAR_PRESSURE_DIAGNOSIS, new byte[] { 1 })) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a 25-byte payload: the switching-valve byte, then six four-byte floats in the
        /// fixed order inlet low, outlet low, inlet high, outlet high, pump, piston.
        /// </summary>
        public bool SetValvesStatus(byte switchingValves, float vInL, float vOutL, float vInH, float vOutH,
                                    float pumpValue, float pistonValue)
        {
            List<byte> telegram = new List<byte>();
            telegram.Add(switchingValves);
            telegram.AddRange(XBitConverter.GetBytes(vInL, false));
            telegram.AddRange(XBitConverter.GetBytes(vOutL, false));
            telegram.AddRange(XBitConverter.GetBytes(vInH, false));
            telegram.AddRange(XBitConverter.GetBytes(vOutH, false));
            telegram.AddRange(XBitConverter.GetBytes(pumpValue, false));
            telegram.AddRange(XBitConverter.GetBytes(pistonValue, false));

            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_SWITCH_VALVE_SET,
                                            telegram.ToArray())) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            // The logged text lists the same seven values in payload order.
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.CHECMDC_SWITCH_VALVE_SET, $"{switchingValves},{vInL},{vOutL},{vInH},{vOutH},{pumpValue},{pistonValue},", ret);
            return ret;
        }

        public bool SetZeroEnableForAbs(bool enableDelta)
        {
            // The flag becomes one byte, 1 for true and 0 for false, and the same byte is logged.
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.CHECMDC_ZEROING_ENABLE_FOR_ABS,
                                                    new byte[] { (byte)(enableDelta ? 1 : 0) })) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.CHECMDC_ZEROING_ENABLE_FOR_ABS, $"{(byte)(enableDelta ? 1 : 0)}", ret);
            return ret;
        }

        /// <summary>
        /// Sends the state byte unchanged to the zeroing command; this exchange is not logged.
        /// </summary>
        public bool SetZeroReturnState(byte state)
        {
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.FCMDSW_ZEROING_REMOVE_STATE_SET,
                                                    new byte[] { state })) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a 14-byte payload: state, mode, then lower pressure, upper pressure and maximum
        /// slew rate as four-byte floats in that order.
        /// </summary>
        public bool SetSwichTestParameters(byte state, byte mode, float pressLower, float pressUpper, float maxSlewRate)
        {
            byte[] bDetial = null;
            List<byte> bBytes = new List<byte>();
            bBytes.Add(state);
            bBytes.Add(mode);
            bDetial = XBitConverter.GetBytes(pressLower, false);
            bBytes.AddRange(bDetial);
            bDetial = XBitConverter.GetBytes(pressUpper, false);
            bBytes.AddRange(bDetial);
            bDetial = XBitConverter.GetBytes(maxSlewRate, false);
            bBytes.AddRange(bDetial);
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.FCMDSW_SWITCH_TEST_PARAMETERS_SET,
                                                    bBytes.ToArray())) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.FCMDSW_SWITCH_TEST_PARAMETERS_SET, $"{state},{mode},{pressLower},{pressUpper},{maxSlewRate}", ret);
            return ret;
        }

        /// <summary>
        /// Sends the reference channel as the single payload byte and logs it.
        /// </summary>
        public bool SetSwtichPRefChannel(byte refCH)
        {
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.FCMDSW_SWITCH_PREF_CHANNEL_SET,
                                                                    new byte[] { refCH })) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.FCMDSW_SWITCH_PREF_CHANNEL_SET, $"{refCH}", ret);
            return ret;
        }

        /// <summary>
        /// Packs the five power switches into one bit mask: 24 V is bit 0, 12 V bit 1, 7 V bit 2,
        /// IPM bit 3 and EPM/BPM bit 4; for example 24 V and IPM on gives 1 | 8 = 9.
        /// </summary>
        public bool SetComponentPowerStatus(bool v24_PowerOn, bool v12_PowerOn, bool v7_PowerOn,
                                    bool ipm_PowerOn, bool epm_bpm_PowerOn)
        {
            byte status = 0;
            if (v24_PowerOn) status |= 1;
            if (v12_PowerOn) status |= 2;
            if (v7_PowerOn) status |= 4;
            if (ipm_PowerOn) status |= 8;
            if (epm_bpm_PowerOn) status |= 0x10;
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.FCMDSW_COMPONENT_POWER_SET,
                    new byte[] { status })) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.FCMDSW_COMPONENT_POWER_SET, $"{status}", ret);
            return ret;
        }

        /// <summary>
        /// The PWM value is sent as one four-byte float.
        /// </summary>
        public bool SetFanValue(float PWMValue)
        {
            List<byte> telegram = new List<byte>();
            telegram.AddRange(XBitConverter.GetBytes(PWMValue, false));
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.Set_Fan_Speed, telegram.ToArray())) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.Set_Fan_Speed, $"{PWMValue}", ret);
            return ret;
        }
      
        /// <summary>
        /// speed is passed by ref and left untouched when the query fails, so the caller's previous
        /// value survives a failed read.
        /// </summary>
        public bool GetFanValue(ref int speed)
        {
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.Get_Fan_Speed)) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                // The speed is the 32-bit integer in the first four bytes of the reply, decoded
                // with the same false flag as the floats.
                speed = XBitConverter.ToInt32(rsp.Block, 0, false);
                return true;
            }
            return false;
        }


        /// <summary>
        /// 诊断检测项目设置
        /// </summary>
        /// <param name="processTestItem"></param>
        /// <returns></returns>
        public bool SetProcessDiagnosticItem(byte processTestItem)
        {
            // Sends the diagnostic item as the single payload byte and logs it.
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.Process_Diagnostic_Item_Set,
                                                    new byte[] { processTestItem })) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.Process_Diagnostic_Item_Set, $"{processTestItem}", ret);
            return ret;
        }

        /// <summary>
        /// 设定大气压值在检定过程中使用
        /// </summary>
        /// <param name="value_kPa_Abs"></param>
        /// <returns></returns>
        public bool SetFixedATMPV_kPa_Abs(float value_kPa_Abs)
        {
            // The fixed atmospheric value goes out as one four-byte float and is logged as the
            // caller passed it.
            List<byte> telegram = new List<byte>();
            telegram.AddRange(XBitConverter.GetBytes(value_kPa_Abs, false));
            iCppiTelegram rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.Pressure_Diagnostic_Atmospheric_Pressure_Fixed_For_Verify,
                                                    telegram.ToArray())) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.Pressure_Diagnostic_Atmospheric_Pressure_Fixed_For_Verify, $"{value_kPa_Abs}", ret);
            return ret;
        }


        /// <summary>
        /// 获取控制板上的FeRAM的数据
        /// </summary>
        /// <param name="framIndex">FRAM编号</param>
        /// <param name="addr">地址</param>
        /// <param name="lengh">总长度</param>
        /// <param name="datas">返回结果</param>
        /// <returns></returns>
        public bool GetControllerFeRAMData(byte framIndex, ushort addr, ushort lengh, out byte[] datas)
        {
            // The output is sized to the requested length up front, so on failure the caller still
            // gets a zero-filled array of that size.
            datas = new byte[lengh];
            // Request layout: the FeRAM index byte, then addr and lengh encoded by XBitConverter
            // with the false flag.
            List<byte> telegram = new List<byte>();
            telegram.Add(framIndex);
            telegram.AddRange(XBitConverter.GetBytes(addr, false));
            telegram.AddRange(XBitConverter.GetBytes(lengh, false));
            iCppiTelegram rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.FRAM_Data_Get,
                                                    telegram.ToArray())) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.FRAM_Data_Get, $"{framIndex},{addr},{lengh}", ret);
            if (ret)
            {
                // Copies the reply block into the preallocated array starting at index 0.
                rsp.Block.CopyTo(datas, 0);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置控制板上的FeRAM的数据
        /// </summary>
        /// <param name="framIndex"></param>
        /// <param name="addr"></param>
        /// <param name="datas"></param>
        /// <returns></returns>
        public bool SetControllerFeRAMData(byte framIndex, ushort addr, byte[] datas)
        {
            // A null buffer returns false before anything is sent or logged.
            if (datas == null) return false;
            List<byte> telegram = new List<byte>();
            // The length field is taken from the buffer itself as a short, so the board is told
            // exactly how many data bytes follow.
            short lengh = (short)datas.Length;
            // Layout: index byte, address, length, then the raw data bytes, mirroring the read
            // request plus the data.
            telegram.Add(framIndex);
            telegram.AddRange(XBitConverter.GetBytes(addr, false));
            telegram.AddRange(XBitConverter.GetBytes(lengh, false));
            telegram.AddRange(datas);
            iCppiTelegram rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.FRAM_Data_Set,
                                                    telegram.ToArray())) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            // The log shows the data as dash-separated hex from BitConverter.ToString, for example
            // "0A-FF".
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.FRAM_Data_Set, $"{framIndex},{addr},{System.BitConverter.ToString(datas)}", ret);
            return ret;
        }


        /// <summary>
        /// 诊断检测项目步骤进入退出设置
        /// </summary>
        /// <param name="processTestItem">项目：<see cref="LiquidControlProcessItem"/></param>
        /// <param name="state">进入退出：<see cref="ProcessItemState"/></param>
        /// <returns></returns>
        public bool SetProcessDiagnosticStepState(byte processTestItem, byte state)
        {
            // Two-byte payload: the item code, then the enter or exit state byte.
            List<byte> telegram = new List<byte>();
            telegram.Add(processTestItem);
            telegram.Add(state);
            iCppiTelegram rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.Process_Diagnostic_Step_State_Set,
                                                    telegram.ToArray())) as iCppiTelegram;
            var ret = iCppiTelegram.IsStatusOk(rsp);
            LiquidControlBoard.Instance.AddOperationDataCommand((ushort)CID.Process_Diagnostic_Step_State_Set, $"{processTestItem},{state}", ret);
            return ret;
        }


        /// <summary>
        /// 获取诊断检测项目错误信息
        /// </summary>
        /// <param name="processTestItem"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool GetProcessDiagnosticMessages(byte processTestItem, out string errorMessage)
        {
            // An empty string is returned in errorMessage when the query fails.
            errorMessage = string.Empty;
            iCppiTelegram rsp = Dispatcher.Execute(new iCppiTelegram(Address, CID.Process_Diagnostic_Error_Messages_Get,
                new byte[] { processTestItem })) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                // The whole reply block is decoded as ASCII, so any padding bytes the board sends
                // end up in the message text.
                errorMessage = System.Text.Encoding.ASCII.GetString(rsp.Block, 0, rsp.Block.Length);
                return true;
            }
            return false;
        }

        #endregion
    }
}
