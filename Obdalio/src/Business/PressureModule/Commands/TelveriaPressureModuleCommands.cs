using System;
using System.Collections.Generic;
using System.Globalization;
using Obdalio.Business.Pressure;
using Obdalio.Core;
using Obdalio.Protocols.Ascii;

namespace Obdalio.Business.PressureModule.Commands
{
    /// <summary>
    /// The ASCII commands of a pressure module, sent through its <see cref="PMCommParams"/>
    /// (through the board's proxy code). A request is "R:&lt;NAME&gt;[:args]" (read) or
    /// "W:&lt;NAME&gt;[:args]" (write); the module answers "F:&lt;NAME&gt;[:fields]". Numbers are
    /// invariant-culture decimals, pressures in kPa unless a unit is named, a role is the
    /// CalibrationRole number, a pressure type is G (gauge) or A (absolute).
    /// <code>
    /// R:OVER                    F:OVER:&lt;version text, e.g. TPM V2.1.0&gt;
    /// R:SN                      F:SN:&lt;serial number&gt;
    /// R:FEAT                    F:FEAT:&lt;cal read 0|1&gt;:&lt;cal write direct 0|1&gt;
    /// R:RNGN                    F:RNGN:&lt;number of ranges&gt;
    /// R:RNG:&lt;i&gt; (1-based)       F:RNG:&lt;lrv&gt;:&lt;urv&gt;:&lt;unit&gt;:&lt;G|A&gt;:&lt;digits&gt;:&lt;accuracy %FS&gt;
    /// R:ORNG                    F:ORNG:&lt;lrv&gt;:&lt;urv&gt;:&lt;unit&gt;:&lt;G|A&gt;:&lt;resolution&gt;   (range in use)
    /// W:ZERO:&lt;offset&gt;  W:AZERO:&lt;absolute value&gt;  W:RZERO  W:REST:&lt;role&gt;
    /// W:CALS:&lt;role&gt;  W:CALA:&lt;role&gt;  W:CALP:&lt;role&gt;:&lt;count&gt;:&lt;index&gt;:&lt;reference&gt;:&lt;unit&gt;
    /// W:CALW:&lt;role&gt;:&lt;count&gt;:&lt;index&gt;:&lt;reference&gt;:&lt;reading&gt;   W:CALD:&lt;role&gt;:&lt;date&gt;
    /// R:CALR:&lt;role&gt;:&lt;count&gt;:&lt;index&gt;   F:CALR:&lt;reference&gt;:&lt;reading&gt;
    /// R:CALST                   F:CALST:&lt;manufacturer data 0|1&gt;:&lt;user data 0|1&gt;:&lt;points&gt;
    /// R:CALDT:&lt;role&gt;            F:CALDT:&lt;date&gt;
    /// multi-range calibration: the same with an M in front (MCALS, MCALA, MCALW, MCALD, MCALR,
    /// MCALST), and W:MCALN:&lt;role&gt;:&lt;points&gt; / R:MCALN:&lt;role&gt; → F:MCALN:&lt;points&gt;
    /// </code>
    /// </summary>
    public class TelveriaPressureModuleCommands
    {
        const int TimeoutMilliseconds = 1000;
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public TelveriaPressureModuleCommands(TelveriaPressureModuleFeature feature, PMCommParams commParams)
        {
            Feature = feature;
            CommParams = commParams;
        }

        public TelveriaPressureModuleFeature Feature { get; }

        public PMCommParams CommParams { get; internal set; }

        #region identity and ranges
        public bool GetVersion(out XVersion version)
        {
            version = XVersion.Default;
            if (!Read("R:OVER", 1, out var fields)) return false;
            version = new XVersion(string.Join(":", fields));
            return true;
        }

        public bool GetSerialNumber(out string sn)
        {
            sn = string.Empty;
            if (!Read("R:SN", 1, out var fields)) return false;
            sn = fields[0];
            return true;
        }

        /// <summary>reads what the firmware supports into <see cref="Feature"/></summary>
        public bool ReadFeature()
        {
            if (!Read("R:FEAT", 2, out var fields)) return false;
            Feature.IsCalibrationDataReadSupport = fields[0] == "1";
            Feature.IsCalibrationDataWriteDirectSupport = fields[1] == "1";
            return true;
        }

        /// <summary>the module's ranges, in its own pressure type and unit</summary>
        public bool GetRanges(out List<TPressureRange> ranges)
        {
            ranges = new List<TPressureRange>();
            if (!Read("R:RNGN", 1, out var fields) || !int.TryParse(fields[0], out int count)) return false;
            for (int i = 1; i <= count; i++)
            {
                if (!Read($"R:RNG:{i}", 6, out fields)) return false;
                var unit = TelveriaPressureModuleUnitMap.GetUnitByCommandsPUnitName(fields[2]);
                if (unit == null || !TryParse(fields[0], out double lrv) || !TryParse(fields[1], out double urv)
                    || !int.TryParse(fields[4], out int digits) || !TryParse(fields[5], out double accuracy_PercentFS))
                    return false;
                var range = new TPressureRange($"R{i}", ParsePType(fields[3]), unit, lrv, urv, digits);
                range.Accuracy = new TSingleAccuracy(accuracy_PercentFS / 100);
                ranges.Add(range);
            }
            return true;
        }

        /// <summary>the range the module is using now</summary>
        public bool GetRange(out float lrv, out float urv, out int pUnitId, out PressureType pType, out double resolution)
        {
            lrv = urv = float.NaN;
            pUnitId = PressureUnit.kPa.Id;
            pType = PressureType.Gauge;
            resolution = double.NaN;
            if (!Read("R:ORNG", 5, out var fields)) return false;
            var unit = TelveriaPressureModuleUnitMap.GetUnitByCommandsPUnitName(fields[2]);
            if (unit == null || !float.TryParse(fields[0], NumberStyles.Float, Invariant, out lrv)
                || !float.TryParse(fields[1], NumberStyles.Float, Invariant, out urv) || !TryParse(fields[4], out resolution))
                return false;
            pUnitId = unit.Id;
            pType = ParsePType(fields[3]);
            return true;
        }
        #endregion

        #region zero
        public bool Zero() => Zero(0);

        /// <summary>zeroes the module so that it reads offset (kPa) now</summary>
        public bool Zero(double offset) => Write($"W:ZERO:{Format(offset)}");

        /// <summary>sets the absolute reading of the module to value (kPa)</summary>
        public bool ABSZero(double value) => Write($"W:AZERO:{Format(value)}");

        public bool ResetZero() => Write("W:RZERO");

        /// <summary>restores the calibration of role</summary>
        public bool Restore(CalibrationRole role) => Write($"W:REST:{(int)role}");
        #endregion

        #region calibration
        public bool CalStart(CalibrationRole role) => Write($"W:CALS:{(int)role}");

        public bool CalStart_MultiRange(CalibrationRole role) => Write($"W:MCALS:{(int)role}");

        public bool CalAbort(CalibrationRole role) => Write($"W:CALA:{(int)role}");

        public bool CalAbort_MultiRange(CalibrationRole role) => Write($"W:MCALA:{(int)role}");

        /// <summary>takes the present reading as point index of count, with the reference value (kPa) given in unit</summary>
        public bool CalPointByStep(CalibrationRole role, int count, int index, double refValue_kPa, Unit unit)
        {
            var pUnit = unit as PressureUnit ?? PressureUnit.kPa;
            return Write($"W:CALP:{(int)role}:{count}:{index}:{Format(PressureUnit.ConvertFromKPa(refValue_kPa, pUnit))}:{TelveriaPressureModuleUnitMap.GetCommandsPUnitName(pUnit)}");
        }

        public bool WriteCalData(CalibrationRole role, int count, int index, double refValue, double calValue)
            => Write($"W:CALW:{(int)role}:{count}:{index}:{Format(refValue)}:{Format(calValue)}");

        public bool WriteCalData_MultiRange(CalibrationRole role, int count, int index, double refValue, double calValue)
            => Write($"W:MCALW:{(int)role}:{count}:{index}:{Format(refValue)}:{Format(calValue)}");

        public bool ReadCalData(CalibrationRole role, int count, int index, out float refValue, out float pvValue)
            => ReadCalPoint("CALR", role, count, index, out refValue, out pvValue);

        public bool ReadCalData_MultiRange(CalibrationRole role, int count, int index, out float refValue, out float pvValue)
            => ReadCalPoint("MCALR", role, count, index, out refValue, out pvValue);

        /// <summary>closes the calibration of role with its date</summary>
        public bool CalSubmitWithDate(XVersion swVersion, CalibrationRole role, string date) => Write($"W:CALD:{(int)role}:{date}");

        public bool CalSubmitWithDatet_MultiRange(XVersion swVersion, CalibrationRole role, string date) => Write($"W:MCALD:{(int)role}:{date}");

        public bool GetCalState(out bool isManufacturerCalibrated, out bool isUserCalibrated, out int pointCount)
            => ReadCalState("CALST", out isManufacturerCalibrated, out isUserCalibrated, out pointCount);

        public bool GetCalState_MultiRange(out bool isManufacturerCalibrated, out bool isUserCalibrated, out int pointCount)
            => ReadCalState("MCALST", out isManufacturerCalibrated, out isUserCalibrated, out pointCount);

        public bool GetCalDate(CalibrationRole role, out string date)
        {
            date = string.Empty;
            if (!Read($"R:CALDT:{(int)role}", 1, out var fields)) return false;
            date = string.Join(":", fields);
            return true;
        }

        public bool SetCalPointsCount_MultiRange(CalibrationRole role, int count) => Write($"W:MCALN:{(int)role}:{count}");

        public bool GetCalPointsCount_MultiRange(CalibrationRole role, out int count)
        {
            count = 0;
            return Read($"R:MCALN:{(int)role}", 1, out var fields) && int.TryParse(fields[0], out count);
        }
        #endregion

        /// <summary>
        /// Passes a command text on as it is; data is the reply's data, responseData the whole reply.
        /// </summary>
        public bool ForwardCommand(string command, out string data, out string responseData)
        {
            data = responseData = string.Empty;
            var cmd = new AsciiCommand(CommParams.Address, command, true);
            var rsp = Execute(cmd);
            if (rsp == null) return false;
            data = rsp.Data;
            responseData = rsp.IsNormalResponse ? $"{CommParams.Address}:F:{cmd.Name}" + (rsp.Data.Length > 0 ? ":" + rsp.Data : string.Empty) : rsp.Data;
            return rsp.IsNormalResponse;
        }

        private bool ReadCalPoint(string name, CalibrationRole role, int count, int index, out float refValue, out float pvValue)
        {
            refValue = pvValue = float.NaN;
            return Read($"R:{name}:{(int)role}:{count}:{index}", 2, out var fields)
                && float.TryParse(fields[0], NumberStyles.Float, Invariant, out refValue)
                && float.TryParse(fields[1], NumberStyles.Float, Invariant, out pvValue);
        }

        private bool ReadCalState(string name, out bool isManufacturerCalibrated, out bool isUserCalibrated, out int pointCount)
        {
            isManufacturerCalibrated = isUserCalibrated = false;
            pointCount = 0;
            if (!Read($"R:{name}", 3, out var fields)) return false;
            isManufacturerCalibrated = fields[0] == "1";
            isUserCalibrated = fields[1] == "1";
            return int.TryParse(fields[2], out pointCount);
        }

        private AsciiResponse? Execute(AsciiCommand command)
        {
            var dispatcher = CommParams?.Dispatcher;
            if (dispatcher == null) return null;
            return dispatcher.Execute(command, new AsciiPolicy(TimeoutMilliseconds));
        }

        /// <summary>sends a write command; true when the module confirms it</summary>
        private bool Write(string command)
        {
            var rsp = Execute(new AsciiCommand(CommParams.Address, command, true));
            return rsp != null && rsp.IsNormalResponse;
        }

        /// <summary>sends a read command; true when the module answers it with at least fieldCount fields</summary>
        private bool Read(string command, int fieldCount, out string[] fields)
        {
            fields = Array.Empty<string>();
            var rsp = Execute(new AsciiCommand(CommParams.Address, command, true));
            if (rsp == null || !rsp.IsNormalResponse) return false;
            fields = rsp.Data.Split(':');
            return fields.Length >= fieldCount && (fieldCount == 0 || fields[0].Length > 0);
        }

        private static PressureType ParsePType(string text) => text == "A" ? PressureType.Absolute : PressureType.Gauge;

        private static bool TryParse(string text, out double value) => double.TryParse(text, NumberStyles.Float, Invariant, out value);

        private static string Format(double value) => value.ToString("R", Invariant);
    }
}
