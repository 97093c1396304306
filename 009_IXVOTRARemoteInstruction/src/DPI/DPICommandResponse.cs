/*
 * Builds the reply strings sent to a DPI client for the notation codes N0 to N8. GetResponse looks
 * the code up in s_NotationFormatDic and runs the matching Format method. Those methods combine
 * values from Settings.Instance with reads from ControllerAPI and SystemAPI made on every call, so
 * each reply reflects current state. Every format except N6 ends with Terminator, and the error
 * status is added only when ErrorStatusEnable is true and the status code is non-zero.
 */
using System.Collections.Generic;
using System.Text;
using IXVOTRA.NngClient.API;

namespace IXVOTRA.Remote.Instruction.DPI
{
    public class DPICommandResponse
    {
        public static string DataSelect
        {
            get
            {
                var liveData = ControllerAPI.GetNngLiveData();
                var datastr = string.Empty;
                // The set-point selection trims the formatted text, while the other two selections
                // keep it as formatted; any other DataSelect value yields an empty string.
                switch (Settings.Instance.DataSelect)
                {
                    case IXVOTRA.Remote.Instruction.DPI.DataSelect.CurrentPressure:
                    case IXVOTRA.Remote.Instruction.DPI.DataSelect.ReadingOnFrontPanel:
                        datastr = Obdalio.DotNetEx.XConvert.ToString(liveData.Value, 5, 4, 7);
                        break;
                    case IXVOTRA.Remote.Instruction.DPI.DataSelect.CurrentSet_Point:
                        datastr = Obdalio.DotNetEx.XConvert.ToString(liveData.TargetValue, 5, 4, 7).Trim();
                        break;
                }

                return datastr;
            }
        }

        public static string R
        {
            get
            {
                var lockStatus = SystemAPI.GetLockScreenState();
                var r = lockStatus ? 1 : 0;
                // R is "1" while the lock screen is shown and "0" otherwise.
                return lockStatus ? "1" : "0";
            }
        }

        /// <summary>
        /// Each read of M queries the lock state again through R: unlocked gives "LOC", locked
        /// gives "REM".
        /// </summary>
        public static string M => R.Equals("0") ? "LOC" : "REM";

        public static string W
        {
            get
            {
                var controlSetupInfo = ControllerAPI.GetControlSetupInfo();
                // D3 pads to at least three digits, so a stability time of 5 becomes "005".
                return controlSetupInfo.Stability.StabilityTime.ToString("D3");
            }
        }

        public static string C
        {
            get
            {
                var liveData = ControllerAPI.GetNngLiveData();

                // "1" only when the controller status is Control.
                return liveData.ControlStatus == IXVOTRA.Common.Enum.ControllerRunningStatus.Control ? "1" : "0";
            }
        }

        public static string FullScale
        {
            get
            {
                var liveData = ControllerAPI.GetNngLiveData();

                // The full-scale value, a space, then the unit text followed directly by the
                // pressure type name.
                return $"{liveData.URV} {liveData.UnitText}{liveData.PType.ToString()}";
            }
        }

        /// <summary>
        /// E0 CR LF, E1 CR, E2 LF, E3 NUL; an empty string for codes above 3.
        /// </summary>
        public static string Terminator
        {
            get
            {
                string terminator = string.Empty;
                // Read on every call, so a new TerminatorCode applies to the next reply.
                if (Settings.Instance.TerminatorCode == 0)
                    terminator = "\r\n";
                else if (Settings.Instance.TerminatorCode == 1)
                    terminator = "\r";
                else if (Settings.Instance.TerminatorCode == 2)
                    terminator = "\n";
                else if (Settings.Instance.TerminatorCode == 3)
                    terminator = "\0";

                return terminator;
            }
        }

        /// <summary>
        /// Codes missing from this table produce an empty reply through GetResponse.
        /// </summary>
        private static Dictionary<NotationCode, System.Func<string>> s_NotationFormatDic =
            new Dictionary<NotationCode, System.Func<string>>()
            {
                { NotationCode.N0, () => FormatN0() },
                { NotationCode.N1, () => FormatN1() },
                { NotationCode.N2, () => FormatN2() },
                { NotationCode.N3, () => FormatN3() },
                { NotationCode.N4, () => FormatN4() },
                { NotationCode.N5, () => FormatN5() },
                { NotationCode.N6, () => FormatN6() },
                { NotationCode.N7, () => FormatN7() },
                { NotationCode.N8, () => FormatN8() },
            };

        public static string FormatN0()
        {
            var dataSelect = (int)Settings.Instance.DataSelect;

            var builder = new StringBuilder();
            // Layout: a leading space, the reading, LOC or REM, R and the lock flag, S and the
            // scale units, D and the numeric data select; with default settings the status code 5
            // then adds "@05" before the terminator.
            builder.Append($" {DataSelect}{M}R{R}S{Settings.Instance.ScaleUnits}D{dataSelect}");
            if (Settings.Instance.ErrorStatusEnable && Settings.Instance.Status.Code > 0)
            {
                builder.Append($"@{Settings.Instance.Status}");
            }

            builder.Append(Terminator);

            return builder.ToString();
        }

        public static string FormatN1()
        {
            var builder = new StringBuilder();
            // Only the reading, preceded by a space.
            builder.Append($" {DataSelect}");

            if (Settings.Instance.ErrorStatusEnable && Settings.Instance.Status.Code > 0)
            {
                builder.Append($"@{Settings.Instance.Status}");
            }

            builder.Append(Terminator);
            return builder.ToString();
        }

        public static string FormatN2()
        {
            var dataSelect = (int)Settings.Instance.DataSelect;
            var builder = new StringBuilder();
            // No leading space and no error status; the F field is IsolationValveStatus sent as
            // stored.
            builder.Append(
                $"{M}R{R}S{Settings.Instance.ScaleUnits}D{dataSelect}C{C}I{Settings.Instance.InterruptCode}F{Settings.Instance.IsolationValveStatus}");

            builder.Append(Terminator);
            return builder.ToString();
        }

        public static string FormatN3()
        {
            var liveData = ControllerAPI.GetNngLiveData();
            // The reply is "1" when the reading is stable and "0" otherwise, plus the optional
            // status.
            var isStabled = liveData.IsStabled ? 1 : 0;

            var builder = new StringBuilder();

            builder.Append(isStabled.ToString());
            if (Settings.Instance.ErrorStatusEnable && Settings.Instance.Status.Code > 0)
            {
                builder.Append($"@{Settings.Instance.Status}");
            }

            builder.Append(Terminator);
            return builder.ToString();
        }

        public static string FormatN4()
        {
            var controlSetupInfo = ControllerAPI.GetControlSetupInfo();
            var slewRate = Obdalio.DotNetEx.XConvert.ToString(controlSetupInfo.ControlSlewRate.SlewRateValuePerSecond, 5, 4, 7)
                .Trim();

            var builder = new StringBuilder();

            if (Settings.Instance.ErrorStatusEnable && Settings.Instance.Status.Code > 0)
            {
                // Unlike the other formats, the status comes first and uses X1, so 5 gives "@5"
                // while 0xA5 gives "@A5".
                builder.Append($"@{Settings.Instance.Status.Code:X1}");
            }

            // The slew rate and the units each follow a space after V and U.
            builder.Append($"E{Settings.Instance.TerminatorCode}J{Settings.Instance.RateMode}V {slewRate}U {Settings.Instance.Units}");
            builder.Append(Terminator);
            return builder.ToString();
        }

        public static string FormatN5()
        {
            var builder = new StringBuilder();
            // Identification line: fixed "DPI520 A", the accuracy, the full scale with units, a
            // colon, then the serial number.
            builder.Append($"DPI520 A{Settings.Instance.Accuracy} {FullScale}: {Settings.Instance.SerialNumber}");
            builder.Append(Terminator);
            return builder.ToString();
        }

        public static string FormatN6()
        {
            // Returns the literal text with no terminator.
            return "N6";
        }

        public static string FormatN7()
        {
            var controlSetupInfo = ControllerAPI.GetControlSetupInfo();
            var slewRate = Obdalio.DotNetEx.XConvert.ToString(controlSetupInfo.ControlSlewRate.SlewRateValuePerSecond, 5, 4, 7);

            var dataSelect = (int)Settings.Instance.DataSelect;

            var builder = new StringBuilder();
            // N carries the numeric notation code and W the three-digit stability time.
            builder.Append(
                $"{M}R{R}S{Settings.Instance.ScaleUnits}D{dataSelect}C{C}I{Settings.Instance.InterruptCode}N{(int)Settings.Instance.NotationCode}W{W}");
            builder.Append(Terminator);
            return builder.ToString();
        }

        public static string FormatN8()
        {
            var controlSetupInfo = ControllerAPI.GetControlSetupInfo();

            // T is 1 when tare is enabled.
            var T = controlSetupInfo.Tare.Enabled ? 1 : 0;
            // A tare of exactly zero gets "+", so 0 is sent as "+0.000000".
            var B = controlSetupInfo.Tare.TareValue >= 0 ? "+" : "-";
            // The sign is given once, by B, so -1.5 gives "-1.500000".
            var tareVal = B + Math.Abs(controlSetupInfo.Tare.TareValue).ToString("F6");

            var builder = new StringBuilder();
            // N7 and N4 each end with their own terminator, so the combined reply holds three
            // terminators.
            builder.Append(FormatN7());
            builder.Append(FormatN4());
            builder.Append($"T{T}B{tareVal}");
            builder.Append(Terminator);
            return builder.ToString();
        }

        public static string GetResponse(NotationCode notationCode)
        {
            var resp = string.Empty;
            // An unknown code leaves resp empty, and the caller in Processor still sends it.
            if (s_NotationFormatDic.TryGetValue(notationCode, out var func))
            {
                resp = func();
            }

            return resp;
        }
    }
}
