// Stand-in for the gas/liquid control board: one pressure module behind its ASCII proxy code.
using System.Globalization;
using Obdalio.Business.PressureModule;
using Obdalio.Core;

namespace BoardStandIn
{
    /// <summary>
    /// A pressure module on the board's module bus. It measures the model's pressure in its own
    /// type (gauge or absolute), corrected by its active calibration and its zero offset, and
    /// answers the ASCII command set of Obdalio's TelveriaPressureModuleCommands.
    /// </summary>
    public class ModuleStandIn
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public class Range
        {
            public double Lrv_kPa, Urv_kPa, AccuracyPercentFS;
            public int Digits;
        }

        class Calibration
        {
            public SortedDictionary<int, double[]> Points = new SortedDictionary<int, double[]>();
            public string Date = string.Empty;
            public double Gain = 1, Offset;
        }

        readonly Dictionary<string, Calibration> _Calibrations = new Dictionary<string, Calibration>();
        readonly Dictionary<string, SortedDictionary<int, double[]>> _Pending = new Dictionary<string, SortedDictionary<int, double[]>>();
        readonly Dictionary<string, int> _MultiRangePointCounts = new Dictionary<string, int>();
        Calibration _Active;

        readonly Func<double> _Measured_kPa_Abs, _Atmosphere_kPa_Abs;

        /// <summary>measured: the absolute pressure at its port; atmosphere: the one its gauge type refers to</summary>
        public ModuleStandIn(byte address, string category, string sn, bool isAbsolute, Func<double> measured_kPa_Abs, Func<double> atmosphere_kPa_Abs, params Range[] ranges)
        {
            _Measured_kPa_Abs = measured_kPa_Abs;
            _Atmosphere_kPa_Abs = atmosphere_kPa_Abs;
            Address = address;
            Version = category + " V3.1.0";
            SN = sn;
            IsAbsolute = isAbsolute;
            Ranges = ranges;
        }

        public byte Address { get; }
        public string Version { get; }
        public string SN { get; }
        public bool IsAbsolute { get; }
        public Range[] Ranges { get; }
        public double ZeroOffset_kPa { get; private set; }

        /// <summary>The untrimmed reading (kPa, in the module's type).</summary>
        public double Raw_kPa => IsAbsolute ? _Measured_kPa_Abs() : _Measured_kPa_Abs() - _Atmosphere_kPa_Abs();

        /// <summary>The module's reading (kPa, in its type): calibrated, less its zero offset.</summary>
        public double Read_kPa => Calibrated(Raw_kPa) - ZeroOffset_kPa;

        /// <summary>The absolute pressure at its port for which the module reads reading_kPa.</summary>
        public double PressureFor_kPa_Abs(double reading_kPa)
        {
            double corrected = reading_kPa + ZeroOffset_kPa;
            double raw = _Active == null ? corrected : (corrected - _Active.Offset) / _Active.Gain;
            return IsAbsolute ? raw : raw + _Atmosphere_kPa_Abs();
        }

        double Calibrated(double raw) => _Active == null ? raw : raw * _Active.Gain + _Active.Offset;

        /// <summary>
        /// The reply text to one module-bus telegram "&lt;address&gt;:&lt;R|W&gt;:&lt;NAME&gt;[:args]";
        /// an unknown command gets "&lt;address&gt;:E:&lt;NAME&gt;".
        /// </summary>
        public string Answer(string telegram)
        {
            var parts = telegram.Trim('\0', '\r', '\n', ' ').Split(':');
            if (parts.Length < 3) return $"{Address}:E";
            string name = parts[2];
            var args = parts.Skip(3).ToArray();
            string data;
            try
            {
                data = Execute(parts[1] == "W", name, args, Raw_kPa, _Atmosphere_kPa_Abs());
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                data = null;
            }
            return data == null ? $"{Address}:E:{name}" : $"{Address}:F:{name}" + (data.Length > 0 ? ":" + data : string.Empty);
        }

        string Execute(bool isWrite, string name, string[] args, double raw, double atmosphere)
        {
            string key = (name.StartsWith("M") && name != "MCALN" ? "M" : string.Empty) + (args.Length > 0 ? args[0] : string.Empty);
            string cal = name.StartsWith("M") ? name.Substring(1) : name;
            switch (isWrite ? "W:" + cal : "R:" + cal)
            {
                case "R:OVER": return Version;
                case "R:SN": return SN;
                case "R:FEAT": return "1:1";
                case "R:RNGN": return Ranges.Length.ToString(Invariant);
                case "R:RNG":
                    {
                        int i = int.Parse(args[0], Invariant) - 1;
                        if (i < 0 || i >= Ranges.Length) return null;
                        var r = Ranges[i];
                        return string.Join(":", F(r.Lrv_kPa), F(r.Urv_kPa), "kPa", IsAbsolute ? "A" : "G", r.Digits.ToString(Invariant), F(r.AccuracyPercentFS));
                    }
                case "R:ORNG":
                    {
                        var r = Ranges[Ranges.Length - 1];
                        return string.Join(":", F(r.Lrv_kPa), F(r.Urv_kPa), "kPa", IsAbsolute ? "A" : "G", F(Math.Pow(10, -r.Digits)));
                    }
                case "W:ZERO":
                    ZeroOffset_kPa = Calibrated(raw) - D(args[0]);
                    return string.Empty;
                case "W:AZERO":
                    ZeroOffset_kPa = Calibrated(raw) + (IsAbsolute ? 0 : atmosphere) - D(args[0]);
                    return string.Empty;
                case "W:RZERO":
                    ZeroOffset_kPa = 0;
                    return string.Empty;
                case "W:REST":
                    _Calibrations.Remove(args[0]);
                    _Calibrations.Remove("M" + args[0]);
                    _Active = _Calibrations.Values.LastOrDefault();
                    return string.Empty;
                case "W:CALS":
                    _Pending[key] = new SortedDictionary<int, double[]>();
                    return string.Empty;
                case "W:CALA":
                    return _Pending.Remove(key) ? string.Empty : null;
                case "W:CALP":
                    {
                        // role:count:index:reference:unit, the reading is taken now
                        var unit = TelveriaPressureModuleUnitMap.GetUnitByCommandsPUnitName(args[4]);
                        if (unit == null || !_Pending.TryGetValue(key, out var points)) return null;
                        points[int.Parse(args[2], Invariant)] = new[] { PressureUnit.ConverttoKPa(D(args[3]), unit), raw };
                        return string.Empty;
                    }
                case "W:CALW":
                    {
                        if (!_Pending.TryGetValue(key, out var points)) _Pending[key] = points = new SortedDictionary<int, double[]>();
                        points[int.Parse(args[2], Invariant)] = new[] { D(args[3]), D(args[4]) };
                        return string.Empty;
                    }
                case "W:CALD":
                    {
                        if (!_Pending.TryGetValue(key, out var points) || points.Count == 0) return null;
                        _Pending.Remove(key);
                        var c = new Calibration { Points = points, Date = string.Join(":", args.Skip(1)) };
                        Fit(c);
                        _Calibrations.Remove(key);
                        _Calibrations[key] = c;
                        _Active = c;
                        return string.Empty;
                    }
                case "R:CALR":
                    {
                        if (!_Calibrations.TryGetValue(key, out var c) || !c.Points.TryGetValue(int.Parse(args[2], Invariant), out var p)) return null;
                        return F(p[0]) + ":" + F(p[1]);
                    }
                case "R:CALST":
                    {
                        string m = name.StartsWith("M") ? "M" : string.Empty;
                        bool manufacturer = _Calibrations.ContainsKey(m + (int)CalibrationRole.Manufacturer);
                        bool user = _Calibrations.ContainsKey(m + (int)CalibrationRole.User);
                        return $"{(manufacturer ? 1 : 0)}:{(user ? 1 : 0)}:{_Active?.Points.Count ?? 0}";
                    }
                case "R:CALDT":
                    return _Calibrations.TryGetValue(key, out var dated) ? dated.Date : null;
                case "W:CALN":
                    _MultiRangePointCounts[args[0]] = int.Parse(args[1], Invariant);
                    return string.Empty;
                case "R:CALN":
                    return _MultiRangePointCounts.TryGetValue(args[0], out int count) ? count.ToString(Invariant) : "0";
            }
            return null;
        }

        /// <summary>reading → reference by least squares (one point: an offset only)</summary>
        static void Fit(Calibration c)
        {
            var p = c.Points.Values.ToList();
            double mx = p.Average(o => o[1]), my = p.Average(o => o[0]);
            double sxx = p.Sum(o => (o[1] - mx) * (o[1] - mx));
            c.Gain = sxx > 0 ? p.Sum(o => (o[1] - mx) * (o[0] - my)) / sxx : 1;
            c.Offset = my - c.Gain * mx;
        }

        static string F(double value) => value.ToString("R", Invariant);

        static double D(string text) => double.Parse(text, NumberStyles.Float, Invariant);
    }
}
