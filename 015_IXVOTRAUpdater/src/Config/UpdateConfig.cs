using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Configuration;
using IXVOTRA.Common.Enum;
using Obdalio.Core;

namespace IXVOTRA.Updater.Config
{
    /// <summary>
    /// The update policy, read from UpdateConfig.json beside the updater (the defaults below
    /// without it): how many program backups are kept; per device kind whether a package must
    /// match the device's hardware and, then, be newer than its firmware; the pressure module types
    /// upgraded whatever they report, with their loader; the module serial numbers that may be
    /// upgraded (none listed: any); how a module that lost its serial number shows it ("XX": it
    /// contains XX, "ANYZERO": all zeros), such a module is not upgraded but its SPRC read; and
    /// whether every FT230X port's electrical module is offered the packages.
    /// </summary>
    public class UpdateConfig
    {
        public const string FileName = "UpdateConfig.json";

        private static UpdateConfig? _Instance;

        public static UpdateConfig Instance => _Instance ??= Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName));

        public int MaxRecoverCount { get; set; } = 3;

        public bool ControllerMatchHardware { get; set; } = true;

        public bool ControllerMatchFirmware { get; set; } = true;

        public bool PressureModuleMatchHardware { get; set; } = true;

        public bool PressureModuleMatchFirmware { get; set; } = true;

        public bool ElectricalModuleMatchHardware { get; set; } = true;

        public bool ElectricalModuleMatchFirmware { get; set; } = true;

        public bool ElectricalModuleForceUpgrade { get; set; }

        public Dictionary<BoardPMType, PressureModuleLoaderMode> PressureModuleForceUpgrade { get; set; } = new Dictionary<BoardPMType, PressureModuleLoaderMode>();

        public List<string> PressureModuleSNs { get; set; } = new List<string>();

        public string AbnormalSNDisplay { get; set; } = "XX,ANYZERO";

        public static UpdateConfig Load(string path)
        {
            return File.Exists(path) ? JsonSerializerHelper.Deserialize<UpdateConfig>(File.ReadAllText(path)) : new UpdateConfig();
        }

        public bool IsForceUpgrade(BoardPMType moduleType, out PressureModuleLoaderMode loaderMode)
        {
            return PressureModuleForceUpgrade.TryGetValue(moduleType, out loaderMode);
        }

        public bool IsPressureModuleAllowUpgrade(string sn)
        {
            return PressureModuleSNs.Count == 0 || PressureModuleSNs.Contains(sn.Trim());
        }

        public bool IsPressureModuleForbidUpgrade(XVersion version, string sn)
        {
            sn = sn.Trim();
            if (sn.Length == 0) return false;
            var display = AbnormalSNDisplay.Split(',').Select(t => t.Trim());
            return (display.Contains("XX") && sn.Contains("XX")) || (display.Contains("ANYZERO") && sn.All(c => c == '0'));
        }
    }
}
