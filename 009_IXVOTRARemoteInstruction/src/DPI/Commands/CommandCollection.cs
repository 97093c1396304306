/*
 * Translates single-character remote commands into controller, module, system and settings calls.
 * Initialize fills a static table from command character to handler, and Execute looks up each
 * DPICommand by its Code and runs the matching handler. Handlers read the current setup, target or
 * live data from ControllerAPI, range-check the command's Value against it, and write the change
 * back only when it passes; out-of-range or unrecognized values are dropped with no reply. J
 * passes a computed rate to the V handler, and S passes a unit index to the U handler.
 */
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.Remote.Instruction.DPI.Commands;
using IXVOTRA.Remote.Instruction.DPI520;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IXVOTRA.Remote.Instruction.DPI.Commands
{
    public static class CommandCollection
    {
        /// <summary>
        /// Starts empty, is filled by Initialize and emptied by Uninitialize, so Execute finds no
        /// handler until Initialize has run.
        /// </summary>
        private static Dictionary<char, Action<DPICommand>> s_CommandDic = new Dictionary<char, Action<DPICommand>>();

        /// <summary>
        /// Item1 is the DPI unit index, Item2 is the unit id passed to
        /// ModuleAPI.SetCurrentRangeUnit, and Item3 is a label. CMD_SetUnits reads entries by
        /// position (index minus one), so Item1 must stay equal to position plus one.
        /// </summary>
        private static Tuple<int, int, string>[] PRESSURE_UNITS = new Tuple<int, int, string>[]
        {
            Tuple.Create(1  ,1130,   "Pa"),
            Tuple.Create(2  ,1133,  "kPa"),
            Tuple.Create(3  ,1132,  "MPa"),
            Tuple.Create(4  ,1138, "mbar"),
            Tuple.Create(5  ,1137,  "bar"),
            Tuple.Create(6  ,1145, "kgf/cm2"),
            Tuple.Create(7  ,2011, "kgf/m2"),
            Tuple.Create(8  ,1158, "mmHg@0°C"),
            Tuple.Create(9  ,2009, "cmHg@0°C"),
            Tuple.Create(10 ,2010, "mHg@0°C"),
            Tuple.Create(11 ,1150, "mmH2O@4°C"),
            Tuple.Create(12 ,2007, "cmH2O@4°C"),
            Tuple.Create(13 ,2008, "mH2O@4°C"),
            Tuple.Create(14 ,1139, "torr"),
            Tuple.Create(15 ,1140, "atm"),
            Tuple.Create(16 ,1141, "psi"),
            Tuple.Create(17 ,2002, "lb/ft2"),
            Tuple.Create(18 ,1156, "inHg@0°C"),
            Tuple.Create(19 ,1147, "inH2O@4°C"),
            Tuple.Create(20 ,2008, "mH2O@4°C"),
            Tuple.Create(21 ,2004, "psf"),
            Tuple.Create(22 ,1148, "H2O20"),
            Tuple.Create(23 ,1154, "H2O20"),
            Tuple.Create(24 ,1136, "hPa"),
        };

        /// <summary>
        /// Stays non-null while a zero sequence started by CMD_Zero is polling. The background task
        /// resets it to null on every exit, and only then can a later O command start again.
        /// </summary>
        private static CancellationTokenSource _CancelTokenSource;

        public static void Initialize()
        {
            // Clearing first lets Initialize run again without Dictionary.Add throwing on
            // duplicate keys. M and R share one handler, which tells them apart by cmd.Code.
            s_CommandDic.Clear();
            s_CommandDic.Add('M', CMD_SetRemote);
            s_CommandDic.Add('R', CMD_SetRemote);
            s_CommandDic.Add('S', CMD_SetScaleUnits);
            s_CommandDic.Add('U', CMD_SetUnits);
            s_CommandDic.Add('D', CMD_SetDataSelect);
            s_CommandDic.Add('N', CMD_SetOutputDataFormat);
            s_CommandDic.Add('W', CMD_SetWaitingSecondsInLimits);
            s_CommandDic.Add('I', CMD_Interrupt);
            s_CommandDic.Add('C', CMD_SetControllerStatus);
            s_CommandDic.Add('P', CMD_SetTargetPressure);
            s_CommandDic.Add('/', CMD_SetRatio);
            s_CommandDic.Add('*', CMD_SetPreset);
            s_CommandDic.Add('@', CMD_SetErrorReportingStatus);
            s_CommandDic.Add('J', CMD_SetSlewrateMode);
            s_CommandDic.Add('V', CMD_SetSlewrate);
            s_CommandDic.Add('O', CMD_Zero);
            s_CommandDic.Add('B', CMD_SetTareValue);
            s_CommandDic.Add('T', CMD_SetTareStatus);
            s_CommandDic.Add('E', CMD_SetIsolationValve);
            s_CommandDic.Add('F', CMD_SetIsolationValve);
        }

        //E      - Isolation Valve set OPEN

        //F      - Isolation Valve set CLOSE
        private static void CMD_SetIsolationValve(DPICommand cmd)
        {

        }

        //T1     - Tare 状态 开
        //T0     - Tare 状态 关
        private static void CMD_SetTareStatus(DPICommand cmd)
        {
            NngControlSetupInfo controlSetupInfo = ControllerAPI.GetControlSetupInfo();
            if (controlSetupInfo != null)
            {
                // Only the enabled flag changes: T1 enables tare and any other value disables it.
                // The stored tare value and unit are passed back unchanged.
                ControllerAPI.SetTare(cmd.Value.Equals(1), controlSetupInfo.Tare.TareValue, controlSetupInfo.Tare.TareUnitId);
            }
        }

        //B      - Tare 值 zzzzzzz 
        private static void CMD_SetTareValue(DPICommand cmd)
        {
            NngControlSetupInfo controlSetupInfo = ControllerAPI.GetControlSetupInfo();
            if (controlSetupInfo != null)
            {
                //Tare范围-999999到+999999
                if (cmd.Value >= -999999 && cmd.Value <= 999999)
                {
                    // Keeps the current enabled flag and unit and replaces only the tare value. A
                    // value outside the range is dropped with no change.
                    ControllerAPI.SetTare(controlSetupInfo.Tare.Enabled, cmd.Value, controlSetupInfo.Tare.TareUnitId);
                }
            }
        }

        //O      - 或者O0 ，启动手动自动
        private static void CMD_Zero(DPICommand cmd)
        {
            if (_CancelTokenSource != null)
                return;
            _CancelTokenSource = new CancellationTokenSource();

            // Venting starts first. The task below then waits for the controller to report the
            // zero condition before it zeroes.
            ControllerAPI.SetVent();

            Task.Run(() =>
            {
                var _StartTime = DateTime.Now;
                bool? result = false;
                do
                {
                    // Polls every 500 ms. The start-time check gives up after 60 seconds (about
                    // 120 polls) without zeroing.
                    Thread.Sleep(500);
                    if (_CancelTokenSource.IsCancellationRequested)
                    {
                        _CancelTokenSource = null;
                        return;
                    }

                    if ((DateTime.Now - _StartTime).TotalMilliseconds >= 60 * 1000)
                    {
                        _CancelTokenSource = null;
                        return;
                    }
                    // Zero is applied once the controller reports the manual-zero condition, and
                    // the loop ends after that single attempt.
                    if (ControllerAPI.GetIsManaualZeroConditionMatched())
                    {
                        result = ControllerAPI.SetZero();
                        _CancelTokenSource = null;
                        return;
                    }
                }
                while (true);
            });

        }

        // VssssssssqqV - Slew rate, ex:v08.0v
        private static void CMD_SetSlewrate(DPICommand cmd)
        {
            NngControlSetupInfo controlSetupInfo = ControllerAPI.GetControlSetupInfo();
            // Value is a rate per second and must lie within the setup's lower and upper slew-rate
            // bounds. With no setup, or with a value outside the bounds, nothing changes.
            if (controlSetupInfo == null || cmd.Value > controlSetupInfo.ControlSlewRate.ControlPressureRateUpperPerSecond || cmd.Value < controlSetupInfo.ControlSlewRate.ControlPressureRateLowerPerSecond)
            {
                return;
            }
            // The rate is applied only if the switch to Custom mode succeeds.
            if (ControllerAPI.SetControllerMode(IXVOTRA.Common.Enum.ControlWorkingPattern.Custom))
            {
                ControllerAPI.SetSlewRate((byte)1, cmd.Value, controlSetupInfo.ControlSlewRate.PressureUnitId, controlSetupInfo.ControlSlewRate.RateUnitId);
            }
        }


        //J0 - Slewrate mode 1
        //Jl - Slewrate mode 2
        //J2 - Slewrate mode 3
        private static void CMD_SetSlewrateMode(DPICommand cmd)
        {
            IXVOTRA.NngClient.Model.LiveData liveData = ControllerAPI.GetLiveData();
            // Full scale is the span of the live range; for example, LRV 0 and URV 200 give 200.
            // Only the percentage case uses it.
            double full_scale = liveData.URV - liveData.LRV;
            string rateValue = string.Empty;
            //Max, Auto, fs_rate_pct%
            if (cmd.Value == 0)
                rateValue = Settings.Instance.RateValuePairs["F1"];
            else if (cmd.Value == 1)
                rateValue = Settings.Instance.RateValuePairs["F2"];
            else if (cmd.Value == 2)
                rateValue = Settings.Instance.RateValuePairs["F3"];


            // Values 0, 1 and 2 pick the F1, F2 and F3 settings. Any other value leaves rateValue
            // empty, which matches neither keyword and fails to parse, so nothing happens. MAX
            // selects Fast mode and AUTO selects Standard mode; both compare case-insensitively.
            if (rateValue.Equals("MAX", StringComparison.CurrentCultureIgnoreCase))
            {
                ControllerAPI.SetControllerMode(IXVOTRA.Common.Enum.ControlWorkingPattern.Fast);
            }
            else if (rateValue.Equals("AUTO", StringComparison.CurrentCultureIgnoreCase))
            {
                ControllerAPI.SetControllerMode(IXVOTRA.Common.Enum.ControlWorkingPattern.Standard);
            }
            else
            {
                float percent;
                if (float.TryParse(rateValue, out percent))
                {
                    // The setting is read as a percentage of full scale. For example, "10" with a
                    // 200 span gives 0.01 × 10 × 200 = 20, which then goes through the V handler
                    // and its bounds check.
                    percent = Convert.ToSingle(0.01 * percent * full_scale);
                    CMD_SetSlewrate(new DPICommand('V', false, percent));
                }
            }
        }

        private static void CMD_SetErrorReportingStatus(DPICommand cmd)
        {
            // 0 disables error reporting and 1 enables it; other values leave the setting
            // unchanged.
            if (cmd.Value == 0)
                Settings.Instance.ErrorStatusEnable = false;
            else if (cmd.Value == 1)
                Settings.Instance.ErrorStatusEnable = true;
        }

        private static void CMD_SetPreset(DPICommand cmd)
        {
            var liveData = ControllerAPI.GetNngLiveData();
            double full_scale = liveData.URV - liveData.LRV;
            var _Target = ControllerAPI.GetTargetInfo();
            if (_Target == null)
                return;

            // Value 0 to 11 selects a tenth-of-full-scale step above LRV. For example, Value 5
            // with LRV 0 and URV 10 gives 5 × 10 × 0.1 + 0 = 5. The result is set only if it lies
            // within the target's Lrv to Urv.
            if (cmd.Value >= 0 && cmd.Value <= 11)
            {
                //范围安全检查
                var value = cmd.Value * full_scale * 0.1 + liveData.LRV;
                if (value >= _Target.Lrv && value <= _Target.Urv)
                {
                    var NngResultModel = ControllerAPI.SetTarget(value, _Target.UnitId, _Target.PType, false);
                }
            }
        }

        //PER(10) = /dddd
        private static void CMD_SetRatio(DPICommand cmd)
        {
            var _Target = ControllerAPI.GetTargetInfo();
            if (_Target == null)
                return;

            if (cmd.Value >= 0 && cmd.Value <= 11)
            {
                var liveData = ControllerAPI.GetNngLiveData();
                // The target is Value tenths of the current live reading. For example, Value 5
                // with a reading of 2 gives 5 × 2 × 0.1 = 1, which is then checked against the
                // target range.
                var _DestVal = cmd.Value * liveData.Value * 0.1;
                //范围安全检查
                if (_DestVal >= _Target.Lrv && _DestVal <= _Target.Urv)
                {
                    var NngResultModel = ControllerAPI.SetTarget(_DestVal, _Target.UnitId, _Target.PType, false);
                }
            }
        }

        //mmmmmmmmmmmm 
        private static void CMD_SetTargetPressure(DPICommand cmd)
        {
            var _Target = ControllerAPI.GetTargetInfo();
            if (_Target == null)
                return;
            double pressureValue = cmd.Value;
            // Value is taken as an absolute pressure in the target's current unit and type, and is
            // sent only if it lies within Lrv to Urv.
            if (pressureValue >= _Target.Lrv && pressureValue <= _Target.Urv)
            {
                ControllerAPI.SetTarget(pressureValue, _Target.UnitId, _Target.PType, false);
            }
        }

        //C0 – Measure
        //C1 – Control
        private static void CMD_SetControllerStatus(DPICommand cmd)
        {
            if (cmd.Value == 0)
                ControllerAPI.SetMeasure();
            else if (cmd.Value == 1)
                ControllerAPI.SetControl();
        }

        // IOn - 中断代码 0-7
        private static void CMD_Interrupt(DPICommand cmd)
        {
            // The cast truncates fractions, so 3.7 stores 3. Values outside 0 to 7 leave the code
            // unchanged.
            if (cmd.Value >= 0 && cmd.Value <= 7)
                Settings.Instance.InterruptCode = (int)cmd.Value;
        }

        //Wxxxxxxxxxx - 缺省值稳定度为5秒 
        private static void CMD_SetWaitingSecondsInLimits(DPICommand cmd)
        {
            NngControlSetupInfo controlSetupInfo = ControllerAPI.GetControlSetupInfo();
            if (controlSetupInfo == null)
                return;
            var stability = controlSetupInfo.Stability;

            // Custom mode is requested before the range check, so an out-of-range time still
            // changes the mode.
            ControllerAPI.SetControllerMode(IXVOTRA.Common.Enum.ControlWorkingPattern.Custom);

            // The cast truncates seconds, so 4.9 becomes 4. The value is written to the stability
            // object before the bounds check, but SetStability runs only when the value lies
            // between the lower and upper bounds.
            stability.StabilityTime = (int)cmd.Value;
            if (stability.StabilityTime >= stability.StabilitySecondLower && stability.StabilityTime <= stability.StabilitySecondUpper)
            {
                ControllerAPI.SetStability(stability);
            }
        }

        //NiDi - 输出数据模式 数据格式
        /// <summary>
        /// 设置输出数据模式 数据格式(Analogy)
        /// N0：x.xxxxP
        /// N1：xx.xxxP
        /// N2：xx.xxP、
        /// N3：xxx.xP、
        /// N4：xxxx.P、
        /// N5：xxxxx
        /// N6：xxx.xxP、
        /// N7：xxxx.xP、
        /// N8：xxxxP
        /// P：D / 空格 / -
        /// </summary>
        private static void CMD_SetOutputDataFormat(DPICommand cmd)
        {
            // Value is turned into a string and parsed as an enum name or number. For example, 3
            // becomes "3" and maps to N3, while 2.5 fails to parse and leaves the setting
            // unchanged.
            if (Enum.TryParse(cmd.Value.ToString(), true, out NotationCode code))
            {
                Settings.Instance.NotationCode = code;
            }
        }

        //Dh   - 数据选择方式
        /// <summary>
        /// 设置数据选择方式
        /// D0：Current pressure
        /// D1：Current Set - Point
        /// D2：Reading on front panel
        /// </summary>
        private static void CMD_SetDataSelect(DPICommand cmd)
        {
            // Parsed the same way as the output format, so 1 selects CurrentSet_Point.
            if (Enum.TryParse(cmd.Value.ToString(), true, out DataSelect _Select))
            {
                Settings.Instance.DataSelect = _Select;
            }
        }

        private static void CMD_SetUnits(DPICommand cmd)
        {
            if (cmd.Value > 0 && cmd.Value < 25)
            {
                // Accepts indices 1 to 24 and converts them to a zero-based table position. For
                // example, Value 5 gives position 4 and unit id 1137; other values are ignored.
                int index = (int)(cmd.Value - 1);
                int unit = PRESSURE_UNITS[index].Item2;
                ModuleAPI.SetCurrentRangeUnit(unit);
            }
        }

        /*
       S0 -- Scale Units Display 1
       S1 -- Scale Units Display 2
       S2 -- Scale Units Display 3
       */
        private static void CMD_SetScaleUnits(DPICommand cmd)
        {
            int unitId = 0;
            // S0, S1 and S2 read the unit index configured under F1, F2 and F3. Any other value
            // returns before anything is stored.
            if (cmd.Value == 0)
                unitId = Settings.Instance.UnitsIDPairs["F1"];
            else if (cmd.Value == 1)
                unitId = Settings.Instance.UnitsIDPairs["F2"];
            else if (cmd.Value == 2)
                unitId = Settings.Instance.UnitsIDPairs["F3"];
            else
                return;
            // ScaleUnits is stored before the unit is applied. It therefore changes even when the
            // configured index falls outside 1 to 24 and the U handler ignores that index.
            Settings.Instance.ScaleUnits = (int)cmd.Value;
            CMD_SetUnits(new DPICommand('U', false, unitId));
        }


        public static void Uninitialize()
        {
            s_CommandDic.Clear();
        }

        public static void Execute(DPICommand cmd)
        {
            // Codes missing from the table are ignored without error, which covers every code
            // before Initialize or after Uninitialize.
            if (s_CommandDic.ContainsKey(cmd.Code))
            {
                s_CommandDic[cmd.Code]?.Invoke(cmd);
            }
        }

        private static void CMD_SetRemote(DPICommand cmd)
        {
            bool isRemote = false;
            // M always selects remote. R1 selects remote, while R0 or any other R value leaves
            // isRemote false and selects local.
            if (cmd.Code.Equals('M'))
            {
                isRemote = true;
            }
            else if (cmd.Code.Equals('R'))
            {
                if (cmd.Value == 0)
                    isRemote = false;
                else if (cmd.Value == 1)
                    isRemote = true;
            }
            else
                return;

            // Each accepted M or R command applies the lock-screen state and then saves Settings.
            SystemAPI.SetLockScreenState(isRemote, true);
            Settings.Save();
        }
    }
}
