/*
 * Translates typed host requests for a gas pressure controller board into request telegrams
 * addressed to one bus address. Each request is sent through the inherited Dispatcher and the
 * reply status is checked, then fields are decoded from the reply block. Most setters, and a few
 * getters, then record the command code, a text form of the arguments and the outcome in the
 * GasControlBoard.Instance operation log; several getters and setters skip that step. The explicit
 * IControlCommands members hold no logic of their own and forward to the base class or to the
 * public methods below. When the reply is missing or its status is not OK, a method returns false
 * and leaves its out values at the defaults it set first.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Obdalio.Comm.Client;
using Obdalio.Core;
using Obdalio.Business;
using Obdalio.DotNetEx;
using Obdalio.Protocols.Cppi;

using IXVOTRA.Common.Enum;
using IXVOTRA.Common;
using IXVOTRA.BLL.Controller.Liquid.Board;

namespace IXVOTRA.BLL.Controller.Gas.Board
{
    /// <summary>
    /// Adds the gas board's command set to the shared Cppi command base and exposes it through the
    /// board-neutral IControlCommands interface, so controller code can work with either board
    /// type.
    /// </summary>
    public class GasControlCommands : CppiCommands, IXVOTRA.BLL.Controller.Board.IControlCommands
    {
        /// <summary>
        /// The address is kept by the base and is stamped into every telegram built below, so one
        /// instance talks to exactly one board on the shared comm client.
        /// </summary>
        public GasControlCommands(ICommClient commClient, byte address)
            : base(commClient, address)
        {

        }


        #region implemented from IControlCommands
        /// <summary>
        /// implements from IControlCommands
        /// </summary>
        Obdalio.Business.CppiCommands IXVOTRA.BLL.Controller.Board.IControlCommands.Commands
        {
            // Returns this same object rather than a wrapper, so callers holding only the
            // interface can still reach every base CppiCommands member on the same dispatcher and
            // address.
            get
            {
                return this;
            }
        }


        /// <summary>
        /// implements from IControlCommands
        /// </summary>
        bool IXVOTRA.BLL.Controller.Board.IControlCommands.GetFirmwareVersion(out XVersion swVersion)
        {
            // Uses the base implementation directly, so gas and other boards share the same
            // firmware version decoding.
            return base.GetFirmwareVersion(out swVersion);
        }

        /// <summary>
        /// implements from IControlCommands
        /// </summary>
        bool IXVOTRA.BLL.Controller.Board.IControlCommands.GetHardwareVersion(out XVersion hwVersion)
        {
            // Also taken unchanged from the base class.
            return base.GetHardwareVersion(out hwVersion);
        }

        /// <summary>
        /// implements from IControlCommands
        /// </summary>
        bool IXVOTRA.BLL.Controller.Board.IControlCommands.GetLoaderFirmwareVersion(out XVersion loaderSWVersion)
        {
            // Inside an explicit interface member the simple name binds to the public instance
            // method below, not back to this member, so this is a single forwarding call and not a
            // recursion.
            return GetLoaderFirmwareVersion(out loaderSWVersion);
        }
        /// <summary>
        /// implements from IControlCommands
        /// </summary>
        bool IXVOTRA.BLL.Controller.Board.IControlCommands.GetFirmwareVersionEx(out XVersion swVersion, out string crcCheck, out string datetime)
        {
            // Forwards to the public method of the same name below, which itself delegates to a
            // static helper on ControlBoard.
            return GetFirmwareVersionEx(out swVersion, out crcCheck, out datetime);
        }

        /// <summary>
        /// implements from IControlCommands
        /// </summary>
        bool IXVOTRA.BLL.Controller.Board.IControlCommands.SetToVent(float intVentPressure_kPa, float slewRate_kPa_s)
        {
            // Only the method name differs here; the vent pressure and slew rate are passed
            // through unchanged to SetToVentMode, which packs them as two floats.
            return SetToVentMode(intVentPressure_kPa, slewRate_kPa_s);
        }

        /// <summary>
        /// implements from IControlCommands
        /// </summary>
        bool IXVOTRA.BLL.Controller.Board.IControlCommands.SetToMeasure()
        {
            // Forwards to SetToMeasureMode, which sends a command with no payload.
            return SetToMeasureMode();
        }

        /// <summary>
        /// implements from IControlCommands
        /// </summary>
        bool IXVOTRA.BLL.Controller.Board.IControlCommands.SetToControl(float targetPressure_kPa, float slewRate_kPa_sec)
        {
            // Target pressure and slew rate pass through unchanged to SetToControlMode.
            return SetToControlMode(targetPressure_kPa, slewRate_kPa_sec);
        }

        /// <summary>
        /// implements from IControlCommands
        /// </summary>
        bool IXVOTRA.BLL.Controller.Board.IControlCommands.SetToExhaust()
        {
            // Forwards to SetToExhaustMode, which sends a command with no payload.
            return SetToExhaustMode();
        }

        /// <summary>
        /// implements from IControlCommands
        /// </summary>
        bool IXVOTRA.BLL.Controller.Board.IControlCommands.SetZeroEnableForAbs(bool enableDelta)
        {
            // Resolves to the public SetZeroEnableForAbs below for the same reason as the loader
            // version forwarder, so no recursion happens.
            return SetZeroEnableForAbs(enableDelta);
        }

        /// <summary>
        /// implements from IControlCommands
        /// </summary>
        bool IXVOTRA.BLL.Controller.Board.IControlCommands.SetExternalVentValveOpenedRatio(bool isControlledByHost, float openedRatio)
        {
            // Maps the interface's valve ratio onto SetExternalVent, which clamps the ratio into
            // [0,1] before sending.
            return SetExternalVent(isControlledByHost, openedRatio);
        }

        /// <summary>
        /// implements from IControlCommands
        /// </summary>
        bool IXVOTRA.BLL.Controller.Board.IControlCommands.SetFixedATMPV_kPa_Abs(float value_kPa_Abs)
        {
            // Forwards the fixed atmospheric value unchanged to the public method below.
            return SetFixedATMPV_kPa_Abs(value_kPa_Abs);
        }

        /// <summary>
        /// activate read board firmware version crc eck and datetime
        /// </summary>
        public bool GetFirmwareVersionEx(out XVersion fwVersion, out string crcCheck, out string buildTimeStr)
        {
            // Passes this instance's dispatcher to the shared ControlBoard helper, so the request
            // goes over the same link and board address as every other command here.
            return IXVOTRA.BLL.Controller.Board.ControlBoard.GetFirmwareVersionEx(this.Dispatcher, out fwVersion, out crcCheck, out buildTimeStr);
        }


        /// <summary>
        /// activate read board firmware package version
        /// </summary>
        public bool GetLoaderFirmwareVersion(out XVersion fwLoaderVersion)
        {
            // Preset so callers get a defined version object even when the board does not answer.
            fwLoaderVersion = XVersion.Default;
            // The request carries only the command code and no payload.
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.ReadBoardSoftwareLoaderVersion)) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(retTelegram))
            {
                // Decodes exactly Length bytes of the reply block as ASCII text; the whole string
                // becomes the version text without any further parsing.
                string str = Encoding.ASCII.GetString(retTelegram.Block, 0, retTelegram.Length);
                fwLoaderVersion.Text = str;
                return true;
            }
            return false;
        }


        #endregion


        #region get or set component power status

        /// <summary>
        /// read the control board FeRAM data
        /// </summary>
        /// <param name="framIndex">the FeRAM index</param>
        public bool GetControllerFeRAMData(byte framIndex, ushort addr, ushort lengh, out byte[] datas)
        {
            // Allocated before sending at the requested size, so on failure the caller still gets
            // an array of lengh zero bytes rather than null.
            datas = new byte[lengh];
            // Request payload is five bytes: the FeRAM index, then the start address and the byte
            // count as two bytes each, both using the same order flag as all other multi-byte
            // fields in this class.
            List<byte> listS = new List<byte>();
            listS.Add(framIndex);
            listS.AddRange(XBitConverter.GetBytes(addr, false));
            listS.AddRange(XBitConverter.GetBytes(lengh, false));
            iCppiTelegram telSend = new iCppiTelegram(this.Address, (ushort)CppiCommand.ReadControllerFeRamData, listS.ToArray());
            iCppiTelegram ret = this.Dispatcher.Execute(telSend) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(ret);
            // The log text records the request arguments in decimal; for example index 1, address
            // 16 and length 4 are logged as "1,16,4". The call is logged whether or not it
            // succeeds.
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.ReadControllerFeRamData, $"{framIndex},{addr},{lengh}", ok);
            if (ok)
            {
                // Copies the reply bytes into the front of the preallocated buffer; any bytes the
                // reply does not cover stay zero.
                ret.Block.CopyTo(datas, 0);
                return true;
            }
            return false;
        }
        /// <summary>
        /// update the control board FeRAM data
        /// </summary>
        public bool SetControllerFeRAMData(byte framIndex, ushort addr, byte[] datas)
        {
            // A null buffer returns false at once, so nothing is sent and nothing is logged.
            if (datas == null)
                return false;
            List<byte> listS = new List<byte>();
            // The byte count goes out as a 16-bit value ahead of the data, so the payload is
            // index, two address bytes, two length bytes, then the data itself.
            short length = (short)datas.Length;
            listS.Add(framIndex);
            listS.AddRange(XBitConverter.GetBytes(addr, false));
            listS.AddRange(XBitConverter.GetBytes(length, false));
            listS.AddRange(datas);
            iCppiTelegram telSend = new iCppiTelegram(this.Address, (ushort)CppiCommand.WriteControllerFeRamData, listS.ToArray());
            iCppiTelegram ret = this.Dispatcher.Execute(telSend) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(ret);
            // The data is logged in hex through BitConverter.ToString, so bytes 0x0A and 0xFF
            // appear as "0A-FF" after the index, address and length.
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.WriteControllerFeRamData, $"{framIndex},{addr},{length},{BitConverter.ToString(datas)}", ok);
            return ok;
        }
        /// <summary>
        /// update the power state of some components
        /// </summary>
        public bool SetComponentPowerStatus(bool s1_PowerOn, bool s2_PowerOn, bool ipm_bpm_PowerOn, bool epm_PowerOn)
        {
            // Each flag sets its own bit of a single byte: s1 is bit 0, s2 bit 1, ipm/bpm bit 2
            // and epm bit 3. For example s1 and epm on with the others off gives 0b1001, which is
            // sent as 9 and logged as "9". The upper four bits are always zero.
            byte data = 0;
            if (s1_PowerOn)
                data |= 0b0001;
            if (s2_PowerOn)
                data |= 0b0010;
            if (ipm_bpm_PowerOn)
                data |= 0b0100;
            if (epm_PowerOn)
                data |= 0b1000;

            iCppiTelegram telSend = new iCppiTelegram(this.Address, (ushort)CppiCommand.SetComponentsPowerStatus, new byte[] { data });
            iCppiTelegram ret = this.Dispatcher.Execute(telSend) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(ret);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetComponentsPowerStatus, $"{data}", ok);
            return ok;
        }


        #endregion

        #region ATM

        /// <summary>
        /// 读取控制板当前的大气压
        /// </summary> 
        /// <param name="_RawPV_kPa_A">the ATM value before tracking</param>
        /// <param name="_PV_kPa_A">the ATM value</param>
        public bool GetBoardATM(out float _RawPV_kPa_A, out float _PV_kPa_A)
        {
            // NaN marks both values as unread, so callers that ignore the return value can still
            // tell no reading arrived.
            _RawPV_kPa_A = float.NaN;
            _PV_kPa_A = float.NaN;
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.ReadControlBoardATM)) as iCppiTelegram;
            // The block must hold at least eight bytes, enough for two floats. A shorter reply
            // fails even when its status is OK.
            if (iCppiTelegram.IsStatusOk(retTelegram) && retTelegram?.Block?.Length >= 8)
            {
                // The first float is the raw pressure before tracking and the second, at offset 4,
                // is the tracked value the board uses.
                _RawPV_kPa_A = XBitConverter.ToSingle(retTelegram.Block, 0, false);
                _PV_kPa_A = XBitConverter.ToSingle(retTelegram.Block, 4, false);
                return true;
            }
            return false;
        }

        #endregion

        #region set or get product configure

        /// <summary>
        /// update the control product configuration
        /// </summary> 
        public bool SetControlProductConfig(LiquidControlPressureRangeConfig pCfg)
        {
            // The configuration object is serialized by its own GetBytes. Only the reply status is
            // checked, and this call is not written to the operation log.
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetControlProductConfig, LiquidControlPressureRangeConfig.GetBytes(pCfg))) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(retTelegram))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Reads back the configuration that SetControlProductConfig writes; the reply block is
        /// handed whole to LiquidControlPressureRangeConfig.Parse.
        /// </summary>
        public bool GetControlProductConfig(out LiquidControlPressureRangeConfig pCfg)
        {
            // Stays null whenever the status check fails, so callers must test the return value
            // before using the result.
            pCfg = null;
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.GetControlProductConfig)) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(retTelegram))
            {
                pCfg = LiquidControlPressureRangeConfig.Parse(retTelegram.Block);
                return true;
            }
            return false;
        }

        #endregion

        #region set live data

        /// <summary>
        /// the controller read the live data
        /// </summary>
        /// <param name="liveDataType">the live data type</param>
        ///<param name="isStabled">is use the stabled data</param> 
        ///<param name="liveData">the value read</param>
        public bool GetLiveData(GasBoardLiveDataType liveDataType, bool isStabled, out GasBoardLiveData liveData)
        {
            // Request payload is two bytes: the live data type code, then a flag byte whose bit 0
            // asks for the stabilized value. For example a stabilized request is sent as {type,
            // 0x01}.
            liveData = default(GasBoardLiveData);
            List<byte> bytes = new List<byte>();
            bytes.Add((byte)liveDataType);
            byte flag = 0;
            if (isStabled)
            {
                flag |= 0x01;
            }
            bytes.Add(flag);

            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.ReadControlLiveData, bytes.ToArray())) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(retTelegram))
            {
                // Success needs both an OK status and a successful TryParse. Only then is the
                // parsed sample added to the shared operation data, so failed reads leave no entry
                // there.
                if (GasBoardLiveData.TryParse(retTelegram.Block, out liveData))
                {
                    GasControlBoard.Instance.AddOperationData(liveData);
                    return true;
                }
            }
            return false;
        }


        #endregion

        #region control methods

        /// <summary>
        /// in calibration, disable or enable the Capacitive Deltaterm
        /// </summary>
        public bool SetZeroEnableForAbs(bool enableDelta)
        {
            // The flag goes out as a single byte, 1 to enable the delta term and 0 to disable it,
            // and the log records the same number.
            byte[] data = new byte[] { (byte)(enableDelta ? 1 : 0) };
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetZeroOffsetEnableForAbs, data)) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetZeroOffsetEnableForAbs, $"{(byte)(enableDelta ? 1 : 0)}", ok);
            return ok;
        }
        /// <summary>
        /// get the Capacitive Deltaterm with unit kPa
        /// </summary> 
        public bool GetZeroOffsetForAbs(out float abs_offset_kPa)
        {
            // NaN stays as the result when the status check fails.
            abs_offset_kPa = float.NaN;
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.GetZeroOffsetForAbs)) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(retTelegram))
            {
                // The offset is read as a float from the first four bytes of the block; unlike
                // GetBoardATM, no minimum block length is checked first.
                abs_offset_kPa = XBitConverter.ToSingle(retTelegram.Block, 0, false);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 强制电子调压器到measure模式
        /// </summary> 
        public bool SetToMeasureMode()
        {
            // Carries no payload, so the board's mode change is the only effect; the log entry has
            // null as its argument text.
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetToMeasure)) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetToMeasure, null, ok);
            return ok;
        }

        /// <summary>
        /// 强制电子调压器到vent模式
        /// </summary> 
        public bool SetToVentMode(float intVentPressure_kPa_G, float ventSlewRate_kPa_sec)
        {
            // Payload is eight bytes: the vent pressure (gauge, kPa) followed by the slew rate
            // (kPa/s), each as a four-byte float.
            List<byte> bytes = new List<byte>();
            bytes.AddRange(XBitConverter.GetBytes(intVentPressure_kPa_G, false));
            bytes.AddRange(XBitConverter.GetBytes(ventSlewRate_kPa_sec, false));
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetToVent, bytes.ToArray())) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetToVent, $"{intVentPressure_kPa_G},{ventSlewRate_kPa_sec}", ok);
            return ok;
        }
        /// <summary>
        /// Same eight-byte layout as SetToVentMode, with the target pressure first and the slew
        /// rate second, but sent under the SetToControl command code.
        /// </summary>
        public bool SetToControlMode(float targetPressure_kPa, float slewRate_kPa_sec)
        {
            List<byte> bytes = new List<byte>();
            bytes.AddRange(XBitConverter.GetBytes(targetPressure_kPa, false));
            bytes.AddRange(XBitConverter.GetBytes(slewRate_kPa_sec, false));
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetToControl, bytes.ToArray())) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetToControl, $"{targetPressure_kPa},{slewRate_kPa_sec}", ok);
            return ok;
        }
        /// <summary>
        /// 强制开启PWM和阀门
        /// </summary>
        /// <param name="vIn">进气阀打开比例，[0,1]</param>
        /// <param name="vOut">排气阀打开比例，[0,1]</param>
        /// <param name="pwm">PWM DUTY设置要求float</param>
        /// <param name="valves">阀门控制，单字节与SetValveRuntime中valve_states相同</param>
        public bool SetToManualControlMode(float vIn, float vOut, float pwm, byte valves)
        {
            // Payload is thirteen bytes: inlet ratio, outlet ratio and PWM duty as floats, then
            // the raw valve state byte. Unlike SetFan and SetExternalVent, none of these values
            // are clamped here.
            List<byte> bytes = new List<byte>();
            bytes.AddRange(XBitConverter.GetBytes(vIn, false));
            bytes.AddRange(XBitConverter.GetBytes(vOut, false));
            bytes.AddRange(XBitConverter.GetBytes(pwm, false));
            bytes.Add(valves);
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetToManualControl, bytes.ToArray())) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetToManualControl, $"{vIn},{vOut},{pwm},{valves}", ok);
            return ok;
        }

        /// <summary>
        /// 设置风扇run
        /// </summary>
        /// <param name="isControlledByHost">是否使用主控板控制风扇</param>
        /// <param name="openRatio">风扇运行比例，[0,1]</param>
        public bool SetFan(bool isControlledByHost, float openRatio)
        {
            // Payload is five bytes: a host-control flag byte of 1 or 0, then the fan ratio as a
            // float.
            List<byte> bytes = new List<byte>();
            if (isControlledByHost)
                bytes.Add(1);
            else
                bytes.Add(0);
            // Clamps the ratio into [0,1]; for example 1.5 is sent as 1 and -0.2 as 0. The log
            // records the clamped value, not the caller's value. A NaN fails both comparisons and
            // passes through unchanged.
            if (openRatio < 0)
                openRatio = 0;
            else if (openRatio > 1)
                openRatio = 1;
            bytes.AddRange(XBitConverter.GetBytes(openRatio, false));
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetFan, bytes.ToArray())) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetFan, $"{isControlledByHost},{openRatio}", ok);
            return ok;
        }

        /// <summary>
        /// 设置排气阀的开启状态
        /// </summary>
        /// <param name="isControlledByHost">是否使用主控板控制排气阀</param>
        /// <param name="openRatio">排气阀打开比较，[0,1]</param>
        public bool SetExternalVent(bool isControlledByHost, float openRatio)
        {
            // Same five-byte layout as SetFan: the host-control flag, then the valve ratio as a
            // float.
            List<byte> bytes = new List<byte>();
            if (isControlledByHost)
                bytes.Add(1);
            else
                bytes.Add(0);
            // The ratio is clamped into [0,1] in the same way as in SetFan, so the interface's
            // SetExternalVentValveOpenedRatio also sends only clamped values.
            if (openRatio < 0)
                openRatio = 0;
            else if (openRatio > 1)
                openRatio = 1;
            bytes.AddRange(XBitConverter.GetBytes(openRatio, false));
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetExternalVentValveOpened, bytes.ToArray())) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetExternalVentValveOpened, $"{isControlledByHost},{openRatio}", ok);
            return ok;
        }

        /// <summary>
        /// 强制调压器到exhuast
        /// </summary> 
        public bool SetToExhaustMode()
        {
            // Carries no payload, like SetToMeasureMode.
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetToExhaust)) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetToExhaust, null, ok);
            return ok;
        }
        /// <summary>
        /// 调压模块的管控及模块切换
        /// </summary>
        /// <param name="isAuto">正常调压模式True，手动模式False</param>
        /// <param name="moduleIndex">调压模块索引</param>
        public bool SetControlPressureModule(bool isAuto, byte moduleIndex)
        {
            // Bit 7 of the single byte selects automatic control and the lower bits carry the
            // module index. For example isAuto true with module 3 gives 0x83, logged as "131".
            // Because the index is OR-ed into the same byte, only indexes below 0x80 leave the
            // mode bit as isAuto set it.
            byte value = (byte)((isAuto) ? 0x80 : 0x00);
            value |= (byte)(moduleIndex);
            byte[] data = new byte[] { value };
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetControlPressureModule, data)) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetControlPressureModule, $"{value}", ok);
            return ok;
        }
        /// <summary>
        /// 设置ATM值，单位kPa A
        /// </summary>
        public bool SetFixedATMPV_kPa_Abs(float value_kPa_Abs)
        {
            // Payload is just the absolute atmospheric value as a four-byte float.
            List<byte> bytes = new List<byte>();
            bytes.AddRange(XBitConverter.GetBytes(value_kPa_Abs, false));
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetFixedATMPV_kPa_Abs, bytes.ToArray())) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetFixedATMPV_kPa_Abs, $"{value_kPa_Abs}", ok);
            return ok;
        }



        /// <summary>
        /// 设置电子减压阀控制导通
        /// </summary>
        /// <param name="isShootThrough">True导通， false关闭导通</param>
        public bool SetElectronicDecompressorShootThrough(bool isShootThrough)
        {
            // Payload is a single byte, 1 to switch the path through and 0 to switch it off.
            List<byte> bytes = new List<byte>();
            if (isShootThrough)
            {
                bytes.Add(1);
            }
            else
            {
                bytes.Add(0);
            }
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetElectronicDecompressShootThrough, bytes.ToArray())) as iCppiTelegram;
            // Here && binds tighter than ?:, so the status and the one-byte length are checked
            // first, and success also needs the board to echo 1 in the first block byte. Switching
            // off therefore reports false unless the board still replies with 1.
            bool ok = iCppiTelegram.IsStatusOk(retTelegram) && retTelegram?.Block?.Length >= 1 ? retTelegram.Block[0] == 1 : false;
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetElectronicDecompressShootThrough, $"{isShootThrough}", ok);
            return ok;
        }


        /// <summary>
        /// 设置静音控压参数
        /// </summary>
        /// <param name="enable">O1模式下稳压判读的mute功能的开启</param>
        /// <param name="dp_kPa">静音控压区值</param> 
        public bool SetMuteControl(bool enable, float dp_kPa)
        {
            // Payload is five bytes: an enable byte of 1 or 0, then the dead band width in kPa as
            // a float.
            List<byte> byteList = new List<byte>();
            if (enable)
                byteList.Add(1);
            else
                byteList.Add(0);

            byteList.AddRange(XBitConverter.GetBytes(dp_kPa, false));
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetMuteControl, byteList.ToArray())) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetMuteControl, $"{enable},{dp_kPa}", ok);
            return ok;
        }


        /// <summary>
        /// 配置调压相关参数
        /// </summary>
        public bool SetControlSettingParams(LiquidControlSettingParameters settingParams)
        {
            // The payload comes ready-made from settingParams.Telegram, and the parameters are
            // logged as their JSON form.
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetControlSettingParams, settingParams.Telegram)) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetControlSettingParams, CommonMethod.JsonSerialize(settingParams), ok);
            return ok;
        }
        /// <summary>
        /// autotune
        /// </summary> 
        public bool GetAutoTuningPressureRange(out float lrv_kPa, out float urv_kPa, out PressureType pType)
        {
            // The defaults give the widest possible float range and Absolute, so a failed read
            // never narrows a range the caller already holds.
            lrv_kPa = float.MinValue;
            urv_kPa = float.MaxValue;
            pType = PressureType.Absolute;
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.GetAutoTunPressureRange)) as iCppiTelegram;
            // The reply needs at least nine bytes: two floats for the lower and upper range
            // values, then one byte for the pressure type. The call is logged before the values
            // are decoded.
            bool ok = iCppiTelegram.IsStatusOk(retTelegram) && (retTelegram.Block.Length >= 9);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.GetAutoTunPressureRange, null, ok);
            if (ok)
            {
                lrv_kPa = XBitConverter.ToSingle(retTelegram.Block, 0, false);
                urv_kPa = XBitConverter.ToSingle(retTelegram.Block, 4, false);
                // The type byte is cast straight to PressureType without checking that it is a
                // defined member.
                pType = (PressureType)retTelegram.Block[8];
                return true;
            }
            return false;
        }

        /// <summary>
        /// autotune
        /// </summary> 
        public bool SetToAutoTune(CalibrationRole role,  bool isStart)
        {
            // Payload is two bytes: the role (1 for User, 0 for every other role), then 0 to start
            // or 1 to stop. Note the inversion: isStart true is sent as 0.
            byte[] data = new byte[] { (byte)(role == CalibrationRole.User ? 0x01 : 0x00), (byte)(isStart ? 0x00 : 0x01) };
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetToAutoTune, data)) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetToAutoTune, $"{role},{isStart}", ok);
            return ok;
        }


        /// <summary>
        /// Writes the tuning timestamp for one role as an eight-byte payload: role byte, the year
        /// as two bytes, then month, day, hour, minute and second as one byte each. The log text
        /// uses DateTime.ToString, so its format follows the current culture.
        /// </summary>
        public bool SetAutoTuningTime(CalibrationRole role, System.DateTime dt)
        {
            List<byte> bytes = new List<byte>();
            bytes.Add((byte)(role == CalibrationRole.User ? 0x01 : 0x00));
            bytes.AddRange(XBitConverter.GetBytes((ushort)dt.Year, false));
            bytes.Add((byte)dt.Month);
            bytes.Add((byte)dt.Day);
            bytes.Add((byte)dt.Hour);
            bytes.Add((byte)dt.Minute);
            bytes.Add((byte)dt.Second);
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetAutoTuningTime, bytes.ToArray())) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetAutoTuningTime, $"{role},{dt.ToString()}", ok);
            return ok;
        }

        /// <summary>
        /// Reads back the layout that SetAutoTuningTime writes, after a one-byte role field.
        /// </summary>
        public bool GetAutoTuningTime(CalibrationRole role, out System.DateTime dt)
        {
            byte[] data = new byte[] { (byte)(role == CalibrationRole.User ? 0x01 : 0x00) };
            dt = DateTime.MinValue;
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.GetAutoTuningTime, data)) as iCppiTelegram;
            // The block needs at least seven bytes: a two-byte year followed by five single bytes.
            if (iCppiTelegram.IsStatusOk(retTelegram) && (retTelegram.Block.Length >= 7))
            {
                byte[] blocks = retTelegram.Block;
                int year = XBitConverter.ToUInt16(blocks, 0, false);
                int month = blocks[2];
                int day = blocks[3];
                int hour = blocks[4];
                int minute = blocks[5];
                int second = blocks[6];
                // The fields are turned into text and parsed rather than passed to the DateTime
                // constructor. Out-of-range parts, for example a month of 13, therefore make
                // TryParse fail, which returns false with dt set to DateTime.MinValue. Parsing
                // depends on the current culture.
                if (DateTime.TryParse($"{year}-{month}-{day} {hour}:{minute}:{second}", out dt))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 电子调压阀自整定数据恢复到出厂状态
        /// </summary> 
        public bool RestoreAutoTuneToFactory()
        {
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.RestorePidCoefToFactory)) as iCppiTelegram;
            // Success needs an OK status, a reply of exactly one byte, and that byte equal to 1.
            // Any other reply counts as failure and is logged as such.
            bool ok = iCppiTelegram.IsStatusOk(retTelegram) && retTelegram?.Block?.Length == 1 ? retTelegram.Block[0] == 1 : false;
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.RestorePidCoefToFactory, null, ok);
            return ok;
        }

        /// <summary>
        /// Fetches the raw tuning block for one role and valve type; the two-byte request uses the
        /// same role coding as the other autotune commands.
        /// </summary>
        public bool GetAutoTuneData(CalibrationRole role, byte valveType, out byte[] autoTunData)
        {
            List<byte> bytes = new List<byte>();
            bytes.Add((byte)(role == CalibrationRole.User ? 1 : 0));
            bytes.Add(valveType);
            // An empty array rather than null on failure, so callers can read Length without a
            // null check.
            autoTunData = new byte[0];
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.GetAutoTuningData, bytes.ToArray())) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(retTelegram))
            {
                // Returns the reply block itself without copying or decoding it, and this call is
                // not logged.
                autoTunData = retTelegram.Block;
                return true;
            }
            return false;
        }


        /// <summary>
        /// 启动或停止死区自适应
        /// </summary>
        public bool SetDeadBandSelfAdaptiveEnable(bool enable)
        {
            // One byte, 1 to enable and 0 to disable; the log records the bool text.
            byte status = (byte)(enable ? 1 : 0);
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetDeadBandSelfAdaptiveEnable, new byte[] { status })) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetDeadBandSelfAdaptiveEnable, $"{enable}", ok);
            return ok;
        }

        /// <summary>
        /// 在死区自适应使能条件下，使用该命令开始死区调整过程
        /// </summary>
        public bool SetDeadBandAdjust(bool IsStart)
        {
            // Same one-byte coding as SetDeadBandSelfAdaptiveEnable: 1 starts the adjustment and 0
            // ends it.
            byte status = (byte)(IsStart ? 1 : 0);
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetDeadBandAdjust, new byte[] { status })) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetDeadBandAdjust, $"{IsStart}", ok);
            return ok;
        }

        /// <summary>
        /// 气源切换模块进入校准模式
        /// </summary>
        public bool SetToGasSupplyModuleCalibration()
        {
            // Sends no payload and only checks the status; this call is not written to the
            // operation log.
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetToGasSupplyModuleCalibration)) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(retTelegram))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取气源切换仪器的版本号
        /// </summary>
        /// <param name="majorVer">主板RTM主版本号</param>
        /// <param name="minorVer">主板RTM副版本号</param>
        public bool GetSwitchTestVersion(out UInt16 majorVer, out UInt16 minorVer)
        {
            // Both stay 0 when the read fails.
            majorVer = 0;
            minorVer = 0;
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.GetMainBoardVersion)) as iCppiTelegram;
            // The block needs at least four bytes: the major number in bytes 0–1 and the minor
            // number in bytes 2–3.
            if (iCppiTelegram.IsStatusOk(retTelegram) && retTelegram?.Block?.Length >= 4)
            {
                majorVer = XBitConverter.ToUInt16(retTelegram.Block, 0, false);
                minorVer = XBitConverter.ToUInt16(retTelegram.Block, 2, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置切换测试状态
        /// </summary>
        /// <param name="state">测试状态 0:未进行测试，1:开始测试，2:停止测试</param>
        /// <param name="mode">测试模式 0:快速切换测试，1:慢速切换测试</param>
        /// <param name="pressLower">测试下限压力,单位kPa</param>
        /// <param name="pressUpper">测试上限压力，单位kPa</param>
        /// <param name="maxSlewRate">测试爬坡速率，单位kPa/s</param>
        public bool SetSwichTestParameters(byte state, byte mode, float pressLower, float pressUpper, float maxSlewRate)
        {
            // Payload is fourteen bytes: the state and mode bytes, then the lower pressure, upper
            // pressure and slew rate as four-byte floats in that order.
            byte[] pressLowerArray = null;
            byte[] pressUpperArray = null;
            byte[] slewRateArray = null;
            List<byte> swichParam = new List<byte>();
            swichParam.Add(state);
            swichParam.Add(mode);
            pressLowerArray = XBitConverter.GetBytes(pressLower, false);
            swichParam.AddRange(pressLowerArray);
            pressUpperArray = XBitConverter.GetBytes(pressUpper, false);
            swichParam.AddRange(pressUpperArray);
            slewRateArray = XBitConverter.GetBytes(maxSlewRate, false);
            swichParam.AddRange(slewRateArray);
            // The values are sent as given, with no check that the lower limit is below the upper
            // one.
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetSwitchTestState, swichParam.ToArray())) as iCppiTelegram;
            bool ok = iCppiTelegram.IsStatusOk(retTelegram);
            GasControlBoard.Instance.AddOperationDataCommand((ushort)CppiCommand.SetSwitchTestState, $"{state},{mode},{pressLower},{pressUpper},{maxSlewRate}", ok);
            return ok;
        }

        /// <summary>
        /// 设置切换测试压力来源
        /// </summary>
        /// <param name="pressureSource">测试压力源 0:大气压，1：外部压力源</param>
        private bool SetSwitchTestCapturedPressure(byte pressureSource)
        {
            // The one-byte source code is sent unchecked, and unlike most setters here the result
            // is not written to the operation log.
            iCppiTelegram retTelegram = this.Dispatcher.Execute(new iCppiTelegram(this.Address, (ushort)CppiCommand.SetSwitchTestCaptureSource, new byte[] { pressureSource })) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(retTelegram))
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
